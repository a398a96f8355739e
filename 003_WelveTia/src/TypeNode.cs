using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Principal;

/// <summary>
/// Root node for a whole type; child nodes are always member nodes.
/// </summary>
internal sealed class TypeNode : global::WelveTia.Advanced.PlcTypeNode, IBlockSource, global::WelveTia.Advanced.IPlcStatusProvider, global::System.ComponentModel.ISupportInitialize
{
 /// <summary>
 /// Same contract as the member node, but built from a type instead of member info.
 /// </summary>
 public TypeNode(global::WelveTia.Advanced.PlcType type) : base(type) { }
 public void SetChildren(global::System.Collections.Generic.IEnumerable<PlcReader> readers) { PlcResultApplier.ApplyReadResults(this, readers); }
 public void SetSymbols(global::System.Collections.Generic.IEnumerable<PlcVariable2> values) { PlcResultApplier.ApplyFeedbackStatuses(this, values); }
 public global::System.Collections.Generic.IEnumerable<PlcReader> GetChildren() => PlcReader.EnumerateTypeReaders(this.Type);
 public global::System.Collections.Generic.IEnumerable<PlcVariable2> GetSymbols() => PlcVariable2.CreateValues(this.Type, this.Value);
 /// <summary>
 /// A null member info is rejected before any node is created.
 /// </summary>
 protected override global::WelveTia.Advanced.PlcDataNode CreateNode(global::WelveTia.Advanced.IPlcMemberInfo memberInfo) { ArgumentGuard.ValidateNotNull(memberInfo, StringResolver.GetString(1596909307), false); return new MemberNode(memberInfo); }
}
