/// <summary>
/// A TimeSpan PLC variable limited to the range from TimeTag.ZeroTime to TimeTag.MaxTime; the
/// constructors, the Value setter and IsValidValue all apply the same bounds. Device reads go
/// through connection.ReadTime and pass the result through the checked setter, while writes call
/// connection.WriteTime before the cached value is updated.
/// </summary>
internal sealed class TimeSpanVariable : PlcVariable<System.TimeSpan>
{
    public TimeSpanVariable(Address address) : this(address, MinValue)
    {
    }

    public TimeSpanVariable(TimeTag type) : this(type, MinValue)
    {
    }

    public TimeSpanVariable(Address address, System.TimeSpan value) : this(TimeTag.Open(address), value)
    {
    }

    public TimeSpanVariable(TimeTag type, System.TimeSpan value) : base((TagDescriptor)type, value)
    {
        // The base constructor has already run, so an out-of-range value throws here after being
        // passed on; constructors without a value start at MinValue.
        if (value < MinValue || value > MaxValue)
        {
            throw new System.ArgumentOutOfRangeException(StringResolver.GetString(1496443348));
        }
    }

    public TimeSpanVariable(Address address, TagName name) : this(address, name, MinValue)
    {
    }

    public TimeSpanVariable(TimeTag type, TagName name) : this(type, name, MinValue)
    {
    }

    public TimeSpanVariable(Address address, TagName name, System.TimeSpan value) : this(TimeTag.Open(address), name, value)
    {
    }

    public TimeSpanVariable(TimeTag type, TagName name, System.TimeSpan value) : base((TagDescriptor)type, name, value)
    {
        if (value < MinValue || value > MaxValue)
        {
            throw new System.ArgumentOutOfRangeException(StringResolver.GetString(1496443343));
        }
    }

    /// <summary>
    /// Static fields are set before any constructor runs, so the chained constructors can use
    /// MinValue and MaxValue.
    /// </summary>
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly System.TimeSpan MaxValue = TimeTag.MaxTime;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    public static readonly System.TimeSpan MinValue = TimeTag.ZeroTime;

    public override System.TimeSpan Value
    {
        get
        {
            return base.Value;
        }

        set
        {
            ArgumentGuard.NotNull((object)value, StringResolver.GetString(1496445213), false);
            // Same bounds as the constructors, so a value one tick above MaxValue throws
            // ArgumentOutOfRangeException and leaves the stored value unchanged.
            if (value < MinValue || value > MaxValue)
            {
                throw new System.ArgumentOutOfRangeException(StringResolver.GetString(1496443330));
            }

            base.Value = value;
        }
    }

    public override bool IsValidValue(object value)
    {
        bool isValid = base.IsValidValue(value);
        if (isValid)
        {
            // The unboxing cast runs only after the base check has passed.
            System.TimeSpan time = (System.TimeSpan)value;
            isValid = time >= MinValue && time <= MaxValue;
        }

        return isValid;
    }

    protected override System.TimeSpan ReadFromDevice(WelveTia.Advanced.PlcDeviceConnection connection)
    {
        // Assigning through the setter range-checks what the device returned, so a reading outside
        // the bounds throws instead of being cached.
        Value = connection.ReadTime((TimeTag)(object)Type);
        return Value;
    }

    protected override IPlcVariable CreateCopy(Connection connection)
    {
        return new TimeSpanVariable((Address)connection, Name, Value);
    }

    protected override void WriteToDevice(WelveTia.Advanced.PlcDeviceConnection connection, System.TimeSpan value)
    {
        // The cached Value changes only after WriteTime returns, so a failed write leaves it as it
        // was.
        connection.WriteTime((TimeTag)(object)Type, value);
        Value = value;
    }
}
