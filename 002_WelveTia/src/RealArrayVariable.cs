/*
 * Wraps a PLC array of Single values. Constructors either take a RealArray descriptor or build one
 * from an address and a length. Device reads and writes go through the connection's ReadReal and
 * WriteReal. Per-element RealTag items and address views are made on demand from the same
 * descriptor and name.
 */
using System;
using Welrator.Advanced;

internal sealed class RealArrayVariable : PlcArrayTag<System.Single, RealTag> {
    public RealArrayVariable(RealArray type) : base(((VariableBase)(type)), Array.Empty<Single>()) {}
    public RealArrayVariable(PlcValue2 source, Int32 length) : this(RealArray.Create23(source, length)) {}
    public RealArrayVariable(PlcValue2 source, params Single[] values) : this(RealArray.Create23(source, values.Length), values) {}
    public RealArrayVariable(RealArray type, params Single[] values) : base(((VariableBase)(type)), values) {}
    public RealArrayVariable(PlcValue2 source, TrimmedName name, Int32 length) : base(((VariableBase)(RealArray.Create23(source, length))), name, Array.Empty<Single>()) {}
    public RealArrayVariable(PlcValue2 source, TrimmedName name, params Single[] values) : base(((VariableBase)(RealArray.Create23(source, values.Length))), name, values) {}
    public RealArrayVariable(RealArray type, TrimmedName name, params Single[] values) : base(((VariableBase)(type)), name, values) {}
    /// <summary>
    /// Builds the tag for one element. The element type comes from the descriptor at that index,
    /// and the name is the array name plus the index, so index 2 of an array named Speeds becomes
    /// Speeds[2].
    /// </summary>
    protected override RealTag CreateItem(Int32 index) {
        RealValueType itemType = ((RealValueType)(Type.GetElement(index)));
        String name = String.Format("{0}[{1}]", Name, index);
        return new RealTag(itemType, ((TrimmedName)(name)), this[index]);
    }
    protected override System.Single[] ReadFromDevice(global::Welrator.Advanced.PlcDeviceConnection connection) {
        Single[] values = connection.ReadReal(((RealArray)(Type)));
        Single[] buffer = GetInitialValue();
        // Only as many items as the shorter array holds are copied. With 5 values read and a
        // 3-item array, the last 2 read values are dropped.
        Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
        return GetInitialValue();
    }
    protected override IPlcVariable CreateView(PlcAddress2 address) {
        return new RealArrayVariable(((PlcValue2)(address)), Name, GetCount());
    }
    protected override void WriteToDevice(global::Welrator.Advanced.PlcDeviceConnection connection, System.Single[] values) {
        connection.WriteReal(((RealArray)(Type)), values);
        Single[] buffer = GetInitialValue();
        Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
    }
}
