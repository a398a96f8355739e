using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Security.Principal;

/// <summary>
/// Leaf node holding a type with a value; it creates no child nodes.
/// </summary>
internal sealed class ValueNode : global::WelveTia.Advanced.PlcValueNode, IBlockSource, global::WelveTia.Advanced.IPlcStatusProvider, global::System.ComponentModel.ISupportInitialize
{
 /// <summary>
 /// The value is handed to the base together with its type.
 /// </summary>
 public ValueNode(global::WelveTia.Advanced.PlcType type, global::WelveTia.Advanced.IPlcValue value) : base(type, value) { }
 public void SetChildren(global::System.Collections.Generic.IEnumerable<PlcReader> readers) { PlcResultApplier.ApplyReadResults(this, readers); }
 public void SetSymbols(global::System.Collections.Generic.IEnumerable<PlcVariable2> values) { PlcResultApplier.ApplyFeedbackStatuses(this, values); }
 /// <summary>
 /// Readers and values always reflect the current type and value.
 /// </summary>
 public global::System.Collections.Generic.IEnumerable<PlcReader> GetChildren() => PlcReader.EnumerateTypeReaders(this.Type);
 public global::System.Collections.Generic.IEnumerable<PlcVariable2> GetSymbols() => PlcVariable2.CreateValues(this.Type, this.Value);
}
