/*
 * Holds an unsigned 64-bit value bound to a device address. The constructors default the value to
 * 0 and can take a cache key. Reads and writes go through the connection and then update the
 * stored value, so GetValue reflects the last device exchange.
 */
using Welrator.Advanced;

internal sealed class UInt64Tag : PlcTypedValue<ulong>
{
    public UInt64Tag(Address address)
        : this(address, 0ul)
    { }

    public UInt64Tag(UInt64Tag2 type)
        : this(type, 0ul)
    { }

    public UInt64Tag(Address address, ulong value)
        : this(UInt64Tag2.Create(address), value)
    { }

    public UInt64Tag(UInt64Tag2 type, ulong value)
        : base((Address2)type, value)
    { }

    public UInt64Tag(Address address, CacheKey key)
        : this(address, key, 0ul)
    { }

    public UInt64Tag(UInt64Tag2 type, CacheKey key)
        : this(type, key, 0ul)
    { }

    public UInt64Tag(Address address, CacheKey key, ulong value)
        : this(UInt64Tag2.Create(address), key, value)
    { }

    public UInt64Tag(UInt64Tag2 type, CacheKey key, ulong value)
        : base((Address2)type, key, value)
    { }

    protected override ulong ReadValue(PlcDeviceConnection connection)
    {
        SetValue(connection.ReadUInt64((UInt64Tag2)Type));
        return GetValue();
    }

    protected override NativeValueBase CreateInstance(AccessContext context)
    {
        // The copy uses the address from the context, this tag's name as its key, and the current
        // value.
        return new UInt64Tag((Address)context, Name, GetValue());
    }

    protected override void WriteValue(PlcDeviceConnection connection, ulong value)
    {
        connection.WriteUInt64((UInt64Tag2)Type, value);
        // The stored value changes only after the device write returns.
        SetValue(value);
    }
}
