using System;

/// <summary>
/// Data type of PLC Real values.
/// </summary>
internal sealed class DataTypeInfo : DataType
{
    private static DataTypeInfo _zeroRef;
    internal DataTypeInfo(Context context) : base(context)
    {
    }
    private static readonly Object _async = new Object();
    /// <summary>
    /// Returns the shared instance for PLC Real values.
    /// </summary>
    /// <returns>The shared instance.</returns>
    public static DataTypeInfo GetInstance()
    {
        // The lock lets only one caller create the shared instance, even when several threads call
        // this for the first time at once.
        lock (_async)
        {
            if (_zeroRef == null)
            {
                // The cast is checked at run time and throws InvalidCastException if Create
                // returns another type.
                _zeroRef = (DataTypeInfo)(object)TagDescriptor.Create(PlcValueType.Real, typeof(float));
            }
        }
        return _zeroRef;
    }
    /// <inheritdoc/>
    public override Object GetDefaultValue()
    {
        // A boxed float zero, matching the float type passed to Create.
        return 0.0f;
    }
    /// <summary>
    /// Creates an instance for PLC Real values at the given address.
    /// </summary>
    public static DataTypeInfo Create(Address address)
    {
        // The result is not cached here, unlike GetInstance.
        return (DataTypeInfo)(object)TagDescriptor.Create(PlcValueType.Real, typeof(float), address);
    }
    /// <summary>
    /// Creates an instance for PLC Real values at the given address with the given name.
    /// </summary>
    public static DataTypeInfo Create(Address address, TagName name)
    {
        return (DataTypeInfo)(object)TagDescriptor.Create(PlcValueType.Real, typeof(float), address, name);
    }
    /// <inheritdoc/>
    public override ITypedItem CreateComparer()
    {
        return new TagElement(this);
    }
}
