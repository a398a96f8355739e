using System;
using Welrator.Advanced;

/// <summary>
/// Storage for <strong>BOOL</strong> value
/// </summary>
/// <remarks>
/// Used to represent the logical states of <strong>TRUE (1)</strong> and <strong>FALSE (0)</strong>.
/// </remarks>
internal sealed class NativeBooleanHandle : PlcTypedValue<bool>
{
    #region Constructors

    /// <summary>
    /// Creates a boolean (BOOL) variable with a specified address
    /// </summary>
    public NativeBooleanHandle(Address address)
        : this(address, false) { }
    /// <summary>
    /// Creates a boolean (BOOL) variable with a specified tag
    /// </summary>
    public NativeBooleanHandle(PlcTag tag)
        : this(tag, false) { }
    /// <summary>
    /// Creates a boolean (BOOL) variable with a specified address
    /// and the value of the generation of a change
    /// </summary>
    public NativeBooleanHandle(Address address, bool generateChange)
        : this(PlcTag.cte(address), generateChange) { }
    /// <summary>
    /// Creates a boolean (BOOL) variable with a specified tag
    /// and the value of the generation of a change
    /// </summary>
    public NativeBooleanHandle(PlcTag tag, bool generateChange)
        : base((Address2)tag, generateChange) { }
    /// <summary>
    /// Creates a boolean (BOOL) variable with a specified address
    /// and cache key
    /// </summary>
    public NativeBooleanHandle(Address address, CacheKey cacheKey)
        : this(address, cacheKey, false) { }
    /// <summary>
    /// Creates a boolean (BOOL) variable with a specified tag
    /// and cache key
    /// </summary>
    public NativeBooleanHandle(PlcTag tag, CacheKey cacheKey)
        : this(tag, cacheKey, false) { }
    /// <summary>
    /// Creates a boolean (BOOL) variable with a specified address
    /// and cache key, and the value of the generation of a change
    /// </summary>
    public NativeBooleanHandle(Address address, CacheKey cacheKey, bool generateChange)
        : this(PlcTag.cte(address), cacheKey, generateChange) { }
    /// <summary>
    /// Creates a boolean (BOOL) variable with a specified tag
    /// and cache key, and the value of the generation of a change
    /// </summary>
    public NativeBooleanHandle(PlcTag tag, CacheKey cacheKey, bool generateChange)
        : base((Address2)tag, cacheKey, generateChange) { }

    #endregion

    #region Operation

    protected override bool ReadValue(PlcDeviceConnection connection)
    {
        // Casting through object moves the type check to run time; if Type is not a PlcTag, this
        // throws InvalidCastException before the device is read.
        Write(connection.ReadBoolean((PlcTag)(object)Type));
        // Returns the value just stored, so the caller and the stored state always agree after a
        // successful read.
        return Write();
    }
    protected override NativeValueBase Clone(AccessContext context)
    {
        return new NativeBooleanHandle((Address)context, Name, Write());
    }
    protected override void WriteValue(PlcDeviceConnection connection, bool value)
    {
        // The device is written before the stored value, so if WriteBoolean throws, the stored
        // value keeps its previous state and never reports a value the device did not accept.
        connection.WriteBoolean((PlcTag)(object)Type, value);
        Write(value);
    }

    #endregion
}
