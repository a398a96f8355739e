/*
 * A PLC value of type double. Constructors without a value default to 0.0 and build a DoubleTag
 * from an address. Reads and writes go through the device connection and keep the last value in
 * the item.
 */
using Welrator.Advanced;

internal sealed class PlcDoubleItem : PlcTypedValue<double>
{
    public PlcDoubleItem(Address address)
        : this(address, 0.0)
    {
    }

    public PlcDoubleItem(DoubleTag tag)
        : this(tag, 0.0)
    {
    }

    public PlcDoubleItem(Address address, double value)
        : this(DoubleTag.Create(address), value)
    {
    }

    public PlcDoubleItem(DoubleTag tag, double value)
        : base(tag, value)
    {
    }

    public PlcDoubleItem(Address address, CacheKey cacheKey)
        : this(address, cacheKey, 0.0)
    {
    }

    public PlcDoubleItem(DoubleTag tag, CacheKey cacheKey)
        : this(tag, cacheKey, 0.0)
    {
    }

    public PlcDoubleItem(Address address, CacheKey cacheKey, double value)
        : this(DoubleTag.Create(address), cacheKey, value)
    {
    }

    public PlcDoubleItem(DoubleTag tag, CacheKey cacheKey, double value)
        : base(tag, cacheKey, value)
    {
    }

    protected override double ReadValue(PlcDeviceConnection connection)
    {
        // The value read is stored first, so the returned value and later GetValue calls both
        // reflect the device.
        SetValue(connection.ReadDouble((DoubleTag)Type));
        return GetValue();
    }

    protected override NativeValueBase CloneForDevice(AccessContext context)
    {
        // The copy targets the context's address and carries over this item's name and current
        // value.
        return new PlcDoubleItem((Address)context, Name, GetValue());
    }

    protected override void WriteValue(PlcDeviceConnection connection, double value)
    {
        // The device is written first. The local value changes only if that write does not throw.
        connection.WriteDouble((DoubleTag)Type, value);
        SetValue(value);
    }
}
