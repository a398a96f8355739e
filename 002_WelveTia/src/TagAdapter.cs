/*
 * Exposes an operand and its value object as a tree node. Status, value reads and writes, and
 * BeginInit/EndInit all pass straight through to the value object, while DataType() returns the
 * operand. Both must be non-null at construction.
 */
using System.Diagnostics;
internal class TagAdapter : TreeNodeBase {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Address2 operand;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NativeValueBase value;
    public TagAdapter(Address2 operand, NativeValueBase value) {
        Guard.NotNull((object)operand, ResourceStrings2.GetString(-1955384530), false);
        Guard.NotNull((object)value, ResourceStrings2.GetString(-1955382219), false);
        this.operand = operand;
        this.value = value;
    }
    public override ErrorStatus Status {
        get {
            return value.Status;
        }
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override Address2 DataType() {
        return operand;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public override object Value() {
        return value.GetValue();
    }
    /// <summary>
    /// This DataType overload takes an object and writes it to the wrapped value via SetValue; the
    /// operand is not changed.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override void DataType(object newValue) {
        value.SetValue(newValue);
    }
    public override void BeginInit() {
        value.BeginInit();
    }
    public override void EndInit() {
        value.EndInit();
    }
}
