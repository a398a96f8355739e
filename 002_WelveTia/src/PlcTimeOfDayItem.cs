/*
 * A PLC time-of-day value held as a TimeSpan and bounded by TimeOfDayTag.MinValue and MaxValue.
 * Constructors without a value start at the minimum. The range is enforced in the two constructors
 * that take a value, in SetValue and in IsValidValue, and reads and writes go through the device
 * connection.
 */
using System;
using System.Diagnostics;
using Welrator.Advanced;

internal sealed class PlcTimeOfDayItem : PlcTypedValue<TimeSpan>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TimeSpan MaximumTime = TimeOfDayTag.MaxValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TimeSpan MinimumTime = TimeOfDayTag.MinValue;

	public PlcTimeOfDayItem(Address address)
		: this(address, MinimumTime)
	{
	}

	public PlcTimeOfDayItem(TimeOfDayTag tag)
		: this(tag, MinimumTime)
	{
	}

	public PlcTimeOfDayItem(Address address, TimeSpan value)
		: this(TimeOfDayTag.Create(address), value)
	{
	}

	public PlcTimeOfDayItem(TimeOfDayTag tag, TimeSpan value)
		: base(tag, value)
	{
        // This check runs after the base constructor has already been given the value. An
        // out-of-range value therefore fails construction with this exception.
        if (value < MinimumTime || value > MaximumTime)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955388715));
        }
    }

	public PlcTimeOfDayItem(Address address, CacheKey cacheKey)
		: this(address, cacheKey, MinimumTime)
	{
	}

	public PlcTimeOfDayItem(TimeOfDayTag tag, CacheKey cacheKey)
		: this(tag, cacheKey, MinimumTime)
	{
	}

	public PlcTimeOfDayItem(Address address, CacheKey cacheKey, TimeSpan value)
		: this(TimeOfDayTag.Create(address), cacheKey, value)
	{
	}

	public PlcTimeOfDayItem(TimeOfDayTag tag, CacheKey cacheKey, TimeSpan value)
		: base(tag, cacheKey, value)
	{
        if (value < MinimumTime || value > MaximumTime)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955388722));
        }
    }

    public override TimeSpan GetValue()
	{
		return base.GetValue();
	}

    public override void SetValue(TimeSpan value)
    {
        Guard.NotNull(value, ResourceStrings2.GetString(-1955382219), false);
        if (value < MinimumTime || value > MaximumTime)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955388733));
        }
        base.SetValue(value);
    }

    public override bool IsValidValue(object value)
    {
        // The base check runs first, so the cast below only happens for values the base accepted.
        bool isValid = base.IsValidValue(value);
        if (isValid)
        {
            TimeSpan timeSpan = (TimeSpan)value;
            isValid = timeSpan >= MinimumTime && timeSpan <= MaximumTime;
        }
        return isValid;
    }

    protected override TimeSpan ReadValue(PlcDeviceConnection connection)
	{
		// SetValue validates the range, so a device value outside the bounds throws before
		// anything is returned.
		SetValue(connection.ReadTimeOfDay((TimeOfDayTag)Type));
		return GetValue();
	}

	protected override NativeValueBase CloneForDevice(AccessContext context)
	{
		return new PlcTimeOfDayItem((Address)context, Name, GetValue());
	}

	protected override void WriteValue(PlcDeviceConnection connection, TimeSpan value)
	{
		connection.WriteTimeOfDay((TimeOfDayTag)Type, value);
		// Runs after the device write, and SetValue checks the range again before updating the
		// local copy.
		SetValue(value);
	}
}
