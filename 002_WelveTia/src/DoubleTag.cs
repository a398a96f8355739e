/*
 * Typed tag holding a double that reads and writes a PLC LReal through the connection.
 * Constructors that take an Address turn it into a RealVariable via RealVariable.GetInstance, and
 * constructors without a value start at 0.
 */
using Welrator.Advanced;
internal sealed class DoubleTag : PlcTypedValue<double> {
    public DoubleTag(Address address) : this(address, 0d) {
    }
    public DoubleTag(RealVariable variable) : this(variable, 0d) {
    }
    public DoubleTag(Address address, double value) : this(RealVariable.GetInstance(address), value) {
    }
    public DoubleTag(RealVariable variable, double value) : base((Address2)variable, value) {
    }
    public DoubleTag(Address address, CacheKey name) : this(address, name, 0d) {
    }
    public DoubleTag(RealVariable variable, CacheKey name) : this(variable, name, 0d) {
    }
    public DoubleTag(Address address, CacheKey name, double value) : this(RealVariable.GetInstance(address), name, value) {
    }
    public DoubleTag(RealVariable variable, CacheKey name, double value) : base((Address2)variable, name, value) {
    }
    protected override double ReadValue(PlcDeviceConnection connection) {
        // The value read is stored first, and the stored value is what gets returned.
        SetValue(connection.ReadLReal((RealVariable)(object)Type));
        return GetValue();
    }
    protected override NativeValueBase CreateFromBuffer(AccessContext address) {
        // The new tag at the given address keeps this tag's name and current value.
        return new DoubleTag((Address)address, Name, GetValue());
    }
    protected override void WriteValue(PlcDeviceConnection connection, double value) {
        // Writes to the device before updating the stored value, so a write that throws leaves the
        // stored value unchanged.
        connection.WriteLReal((RealVariable)(object)Type, value);
        SetValue(value);
    }
}
