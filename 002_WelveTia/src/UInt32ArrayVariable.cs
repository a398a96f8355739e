/*
 * Wraps a PLC double-word array as UInt32 values. A DWordArray descriptor is either passed in or
 * built from an address and a length. Device access goes through the connection's ReadUInt32 and
 * WriteUInt32, and element tags and views are created from the same descriptor and name.
 */
using System;
using Welrator.Advanced;

internal sealed class UInt32ArrayVariable : PlcArrayTag<System.UInt32, DWordTag> {
    public UInt32ArrayVariable(DWordArray type) : base(((VariableBase)(type)), Array.Empty<UInt32>()) {}
    public UInt32ArrayVariable(PlcValue2 source, Int32 length) : this(DWordArray.Create25(source, length)) {}
    public UInt32ArrayVariable(PlcValue2 source, params UInt32[] values) : this(DWordArray.Create25(source, values.Length), values) {}
    public UInt32ArrayVariable(DWordArray type, params UInt32[] values) : base(((VariableBase)(type)), values) {}
    public UInt32ArrayVariable(PlcValue2 source, TrimmedName name, Int32 length) : base(((VariableBase)(DWordArray.Create25(source, length))), name, Array.Empty<UInt32>()) {}
    public UInt32ArrayVariable(PlcValue2 source, TrimmedName name, params UInt32[] values) : base(((VariableBase)(DWordArray.Create25(source, values.Length))), name, values) {}
    public UInt32ArrayVariable(DWordArray type, TrimmedName name, params UInt32[] values) : base(((VariableBase)(type)), name, values) {}
    /// <summary>
    /// Each element becomes a DWordTag typed by the descriptor entry at that index and named
    /// Name[index]; for example, element 0 of Counters is Counters[0].
    /// </summary>
    protected override DWordTag CreateItem(Int32 index) {
        DWordValueType itemType = ((DWordValueType)(Type.GetElement(index)));
        String name = String.Format("{0}[{1}]", Name, index);
        return new DWordTag(itemType, ((TrimmedName)(name)), this[index]);
    }
    protected override System.UInt32[] ReadFromDevice(global::Welrator.Advanced.PlcDeviceConnection connection) {
        UInt32[] values = connection.ReadUInt32(((DWordArray)(Type)));
        UInt32[] buffer = GetInitialValue();
        // The copy length is the smaller of the two lengths. Reading 2 values into a 4-item array
        // fills only the first 2 items, and reading 6 keeps only the first 4.
        Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
        return GetInitialValue();
    }
    protected override IPlcVariable CreateView(PlcAddress2 address) {
        return new UInt32ArrayVariable(((PlcValue2)(address)), Name, GetCount());
    }
    protected override void WriteToDevice(global::Welrator.Advanced.PlcDeviceConnection connection, System.UInt32[] values) {
        // The device write happens before the local copy, so the copy is skipped if WriteUInt32
        // throws.
        connection.WriteUInt32(((DWordArray)(Type)), values);
        UInt32[] buffer = GetInitialValue();
        Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
    }
}
