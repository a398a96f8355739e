/*
 * Wraps one IPlcVariable as a named data item. Reads return the variable's current value, and
 * writes hand the value to it. When relocated or re-addressed, it builds a new view over the
 * matching child variable under the same name.
 */
using System;

internal sealed class ArrayElementView : DataItemBase {
    private IPlcVariable variable;
    public ArrayElementView(TrimmedName name, IPlcVariable variable) : base(name, GetVariableType(variable), null) {
        this.variable = variable;
    }
    public IPlcVariable GetTarget() {
        return this.variable;
    }
    public override IPlcNode WithLocation(PlcValue2 parent) {
        ArgumentGuard.ValidateNotNull(parent, "parent", false);
        // If the data type reports IsDirectlyAddressable, the same view is returned. Otherwise the
        // type is bound to parent, and the child variable for the resulting address is wrapped in
        // a new view.
        Boolean flag = GetDataType().IsDirectlyAddressable();
        ArrayElementView result;
        if (flag) {
            result = this;
        } else {
            PlcTag tag = GetDataType().WithSource(parent);
            result = new ArrayElementView(GetLocation(), ((IPlcIndexable2<IPlcVariable>)(this.variable)).GetChild(tag.Create()));
        }
        return result;
    }
    public override System.String ToString() {
        return String.Format("{0} := {1}", GetLocation(), this.variable.GetInitialValue());
    }
    protected override System.Object ReadRaw(DynamicRecord record) {
        return this.variable.GetInitialValue();
    }
    protected override Boolean CheckAccess(DynamicRecord record) {
        return record.Members.Contains(this);
    }
    protected override DataItemBase Wrap(PlcAddress2 address) {
        return new ArrayElementView(GetLocation(), ((IPlcIndexable2<IPlcVariable>)(this.variable)).GetChild(address));
    }
    protected override void WriteRaw(DynamicRecord record, System.Object value) {
        this.GetTarget().StoreValue(value);
    }
    private static PlcTag GetVariableType(IPlcVariable variable) {
        ArgumentGuard.ValidateNotNull(variable, "value", false);
        return variable.Type;
    }
}
