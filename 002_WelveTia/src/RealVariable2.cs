/*
 * Reads and writes one float on a device connection and keeps the last value in the base class's
 * stored value. Every constructor ends at one of two base constructors; Address forms are
 * converted through FloatSource.anf, and the value defaults to 0.
 */
using Welrator.Advanced;

/// <summary>
/// Encapsulates access to a single REAL value.
/// </summary>
internal sealed class RealVariable2 : PlcTypedValue<float>
{
    public RealVariable2(Address tag) : this(tag, 0f)
    {
    }

    public RealVariable2(FloatSource type) : this(type, 0f)
    {
    }

    public RealVariable2(Address tag, float value) : this(FloatSource.anf(tag), value)
    { }

    public RealVariable2(FloatSource type, float value) : base(type, value)
    {
    }

    public RealVariable2(Address tag, CacheKey name) : this(tag, name, 0f)
    { }

    public RealVariable2(FloatSource type, CacheKey name) : this(type, name, 0f)
    { }

    public RealVariable2(Address tag, CacheKey name, float value) : this(FloatSource.anf(tag), name, value)
    { }

    public RealVariable2(FloatSource type, CacheKey name, float value) : base(type, name, value)
    { }

    /// <summary>
    /// Returns the value just stored, not a second read.
    /// </summary>
    protected override float ReadValue(PlcDeviceConnection connection)
    {
        ado(connection.ReadReal((FloatSource)Type));

        return ado();
    }

    protected override NativeValueBase CreateFromAddress(AccessContext context)
    {
        return new RealVariable2((Address)context, Name, ado());
    }

    /// <summary>
    /// The device write comes first, so if WriteReal throws, the stored value keeps its earlier
    /// content.
    /// </summary>
    protected override void WriteValue(PlcDeviceConnection connection, float value)
    {
        connection.WriteReal((FloatSource)Type, value);
        ado(value);
    }

}
