/*
 * Holds an array of 64-bit signed integers bound to a device address and moves it between a PLC
 * connection and a locally kept array. The constructors build or accept the array type, start
 * empty or from given values, and can attach a cache key. Reads and writes go through the
 * connection and then copy the values into the array that GetValue returns.
 */
using System;
using Welrator.Advanced;

internal sealed class Int64ArrayTag : ArrayTagBase<long, Int64Variable>
{
    public Int64ArrayTag(Int64ArrayType type)
        : base((AbstractVariable)type, Array.Empty<long>())
    { }

    public Int64ArrayTag(Address address, int size)
        : this(Int64ArrayType.Create(address, size))
    { }

    public Int64ArrayTag(Address address, params long[] values)
        : this(Int64ArrayType.Create(address, values.Length), values)
    { }

    public Int64ArrayTag(Int64ArrayType type, params long[] values)
        : base((AbstractVariable)type, values)
    { }

    public Int64ArrayTag(Address address, CacheKey key, int size)
        : base((AbstractVariable)Int64ArrayType.Create(address, size), key, Array.Empty<long>())
    { }

    public Int64ArrayTag(Address address, CacheKey key, params long[] values)
        : base((AbstractVariable)Int64ArrayType.Create(address, values.Length), key, values)
    { }

    public Int64ArrayTag(Int64ArrayType type, CacheKey key, params long[] values)
        : base((AbstractVariable)type, key, values)
    { }

    protected override Int64Variable CreateItem(int index)
    {
        // Each element takes its own element type from the array type, cast to LongTag, and takes
        // its current value from this[index].
        LongTag valueType = (LongTag)Type.CreateElement(index);

        string name = string.Format(ResourceStrings2.GetString(-1955383918), this.Name, index);
        return new Int64Variable(valueType, (CacheKey)name, this[index]);
    }

    protected override long[] ReadValue(PlcDeviceConnection connection)
    {
        // Only the overlapping length is copied. If the device returns 5 values and the kept array
        // has 3, then 3 are copied. A shorter device result leaves the tail of the kept array
        // unchanged.
        long[] dec = connection.ReadInt64((Int64ArrayType)Type);

        var values = GetValue();
        System.Array.Copy(dec, values, System.Math.Min(dec.Length, values.Length));
        return GetValue();
    }

    protected override NativeValueBase CreateInstance(AccessContext context)
    {
        // The copy takes the new address from the context, keeps this tag's name as its key and
        // gets its own copy of the values.
        return new Int64ArrayTag((Address)context, Name, CopyValues());
    }

    /// <summary>
    /// Writes the values to the device and keeps them as the current values.
    /// </summary>
    /// <param name="connection"></param>
    /// <param name="values"></param>
    protected override void WriteValue(PlcDeviceConnection connection, long[] values)
    {
        connection.WriteInt64((Int64ArrayType)Type, values);
        long[] dec = GetValue();
        // The kept values change only after the device write returns, using the same overlap rule
        // as ReadValue.
        System.Array.Copy(values, dec, System.Math.Min(values.Length, dec.Length));
    }
}
