/*
 * Holds a single Word value typed as UInt16. Constructors default the value to 0 and build a
 * WordTag2 from an address when none is given. Device reads and writes pass through the
 * connection's UInt16 methods.
 */
using System;
using Welrator.Advanced;

internal sealed class UInt16Variable : TypedVariable2<System.UInt16> {
    public UInt16Variable(PlcValue2 source) : this(source, ((UInt16)(0))) {}
    public UInt16Variable(WordTag2 type) : this(type, ((UInt16)(0))) {}
    public UInt16Variable(PlcValue2 source, UInt16 value) : this(WordTag2.Create31(source), value) {}
    public UInt16Variable(WordTag2 type, UInt16 value) : base(((PlcTag)(type)), value) {}
    public UInt16Variable(PlcValue2 source, TrimmedName name) : this(source, name, ((UInt16)(0))) {}
    public UInt16Variable(WordTag2 type, TrimmedName name) : this(type, name, ((UInt16)(0))) {}
    public UInt16Variable(PlcValue2 source, TrimmedName name, UInt16 value) : this(WordTag2.Create31(source), name, value) {}
    public UInt16Variable(WordTag2 type, TrimmedName name, UInt16 value) : base(((PlcTag)(type)), name, value) {}
    protected override System.UInt16 ReadFromDevice(global::Welrator.Advanced.PlcDeviceConnection connection) {
        // The read value goes to StoreValue before GetInitialValue is returned.
        StoreValue(connection.ReadUInt16(((WordTag2)(Type))));
        return GetInitialValue();
    }
    protected override IPlcVariable CreateView(PlcAddress2 address) {
        return new UInt16Variable(((PlcValue2)(address)), Name, GetInitialValue());
    }
    protected override void WriteToDevice(global::Welrator.Advanced.PlcDeviceConnection connection, System.UInt16 value) {
        connection.WriteUInt16(((WordTag2)(Type)), value);
        // This runs only after WriteUInt16 returns, so an exception from the write skips it.
        StoreValue(value);
    }
}
