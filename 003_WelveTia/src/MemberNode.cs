using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Principal;

internal sealed class MemberNode : global::WelveTia.Advanced.PlcTypeMemberNode, IBlockSource, global::WelveTia.Advanced.IPlcStatusProvider, global::System.ComponentModel.ISupportInitialize
{
 /// <summary>
 /// Node for a member inside a type; child nodes it creates are also member nodes.
 /// </summary>
 public MemberNode(global::WelveTia.Advanced.IPlcMemberInfo memberInfo) : base(memberInfo) { }
 /// <summary>
 /// Pushes results of finished readers back into this node.
 /// </summary>
 public void SetChildren(global::System.Collections.Generic.IEnumerable<PlcReader> readers) { PlcResultApplier.ApplyReadResults(this, readers); }
 public void SetSymbols(global::System.Collections.Generic.IEnumerable<PlcVariable2> values) { PlcResultApplier.ApplyFeedbackStatuses(this, values); }
 /// <summary>
 /// Readers and values come from the node's current type and value, so they are recomputed on each
 /// call.
 /// </summary>
 public global::System.Collections.Generic.IEnumerable<PlcReader> GetChildren() => PlcReader.EnumerateTypeReaders(this.Type);
 public global::System.Collections.Generic.IEnumerable<PlcVariable2> GetSymbols() => PlcVariable2.CreateValues(this.Type, this.Value);
 /// <summary>
 /// Rejects a null member info before building the child node.
 /// </summary>
 protected override global::WelveTia.Advanced.PlcDataNode CreateNode(global::WelveTia.Advanced.IPlcMemberInfo memberInfo) { ArgumentGuard.ValidateNotNull(memberInfo, StringResolver.GetString(1596909307), false); return new MemberNode(memberInfo); }
}
