/*
 * Holds a time-span value for one PLC address and keeps it within TimeValue.MinValue to
 * TimeValue.MaxValue. All constructors funnel into the two that call the base constructor, and
 * both reject a start value outside that range. StoreValue applies the same check to later
 * values. Reads come through the connection's ReadTime and are stored via StoreValue. Writes
 * go to the device first and are stored afterwards.
 */
using System;
using System.Diagnostics;

internal sealed class PlcTime2 : TypedVariable2<TimeSpan>
{
    /// <summary>
    /// These bounds are shared by the constructors, StoreValue and IsValidType, and every
    /// stored value must lie between them inclusive.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly TimeSpan MaximumTime = TimeValue.MaxValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly TimeSpan MinimumTime = TimeValue.MinValue;

    /// <summary>
    /// Constructors without a value start at TimeSpan.Zero, and the address forms get their type
    /// through TimeValue.GetInstance.
    /// </summary>
    public PlcTime2(PlcValue2 address) : this(address, TimeSpan.Zero)
    {
    }

    public PlcTime2(TimeValue type) : this(type, TimeSpan.Zero)
    {
    }

    public PlcTime2(PlcValue2 address, TimeSpan value) : this(TimeValue.GetInstance(address), value)
    {
    }

    public PlcTime2(TimeValue type, TimeSpan value) : base((PlcTag)type, value)
    {
        if (value < MinimumTime || value > MaximumTime)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetString(1156726353));
        }
    }

    public PlcTime2(PlcValue2 address, TrimmedName name) : this(address, name, TimeSpan.Zero)
    {
    }

    public PlcTime2(TimeValue type, TrimmedName name) : this(type, name, TimeSpan.Zero)
    {
    }

    public PlcTime2(PlcValue2 address, TrimmedName name, TimeSpan value) : this(TimeValue.GetInstance(address), name, value)
    {
    }

    public PlcTime2(TimeValue type, TrimmedName name, TimeSpan value) : base((PlcTag)type, name, value)
    {
        if (value < MinimumTime || value > MaximumTime)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetString(1156726366));
        }
    }

    public override TimeSpan GetInitialValue()
    {
        return base.GetInitialValue();
    }

    public override void StoreValue(TimeSpan value)
    {
        ArgumentGuard.ValidateNotNull(value, StringTable.GetString(1156718909), false);

        // The check runs here as well as in the constructors, so a value read from the device that
        // lies outside the range throws instead of being stored.
        if (value < MinimumTime || value > MaximumTime)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetString(1156726347));
        }

        base.StoreValue(value);
    }

    public override bool IsValidType(object value)
    {
        var isValid = base.IsValidType(value);

        // The TimeSpan cast runs only after the base check has passed, and a failed base check
        // returns false without the range test.
        if (isValid)
        {
            var time = (TimeSpan)value;
            isValid = time >= MinimumTime && time <= MaximumTime;
        }

        return isValid;
    }

    protected override TimeSpan ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection)
    {
        StoreValue(connection.ReadTime((TimeValue)Type));
        return GetInitialValue();
    }

    protected override IPlcVariable CreateView(PlcAddress2 address)
    {
        // The copy keeps the same Name and the current value but sits at the given address.
        return new PlcTime2((PlcValue2)address, Name, GetInitialValue());
    }

    protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, TimeSpan value)
    {
        // The device is written before StoreValue runs, so if WriteTime throws, the local
        // value stays as it was.
        connection.WriteTime((TimeValue)Type, value);
        StoreValue(value);
    }
}
