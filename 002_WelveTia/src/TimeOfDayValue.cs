/*
 * Holds a time-of-day value as a TimeSpan that must lie between MinValue and MaxValue, which come
 * from TimeOfDayValueType. Constructors without a value start at MinValue. Every value that is
 * stored, read from a device or written to one goes through the same range check.
 */
using System;
using System.Diagnostics;
using Welrator.Advanced;
internal sealed class TimeOfDayValue : TypedVariable2<TimeSpan>
{
	public TimeOfDayValue(PlcValue2 source) : this(source, TimeOfDayValue.MinValue)
	{
	}

	public TimeOfDayValue(TimeOfDayValueType type) : this(type, TimeOfDayValue.MinValue)
	{
	}

	public TimeOfDayValue(PlcValue2 source, TimeSpan init) : this(TimeOfDayValueType.Create55(source), init)
	{
	}

	public TimeOfDayValue(TimeOfDayValueType type, TimeSpan init) : base(type, init)
	{
		// The range check runs after the base constructor, so an out-of-range initial value throws
		// ArgumentOutOfRangeException.
		if (init < TimeOfDayValue.MinValue || init > TimeOfDayValue.MaxValue)
		{
			throw new ArgumentOutOfRangeException(StringTable.Get(1156726397));
		}
	}

	public TimeOfDayValue(PlcValue2 source, TrimmedName name) : this(source, name, TimeOfDayValue.MinValue)
	{
	}

	public TimeOfDayValue(TimeOfDayValueType type, TrimmedName name) : this(type, name, TimeOfDayValue.MinValue)
	{
	}

	public TimeOfDayValue(PlcValue2 source, TrimmedName name, TimeSpan init) : this(TimeOfDayValueType.Create55(source), name, init)
	{
	}

	public TimeOfDayValue(TimeOfDayValueType type, TrimmedName name, TimeSpan init) : base(type, name, init)
	{
		if (init < TimeOfDayValue.MinValue || init > TimeOfDayValue.MaxValue)
		{
			throw new ArgumentOutOfRangeException(StringTable.Get(1156726378));
		}
	}

	public override TimeSpan GetInitialValue()
	{
		return base.GetInitialValue();
	}

	public override void StoreValue(TimeSpan value)
	{
		ArgumentGuard.ValidateNotNull(value, StringTable.Get(1156718909), false);
		// Both ends are inclusive, so MinValue and MaxValue themselves are accepted.
		if (value < TimeOfDayValue.MinValue || value > TimeOfDayValue.MaxValue)
		{
			throw new ArgumentOutOfRangeException(StringTable.Get(1156726295));
		}
		base.StoreValue(value);
	}

	public override bool IsValidType(object value)
	{
		// Only values the base check accepts are cast to TimeSpan and then range-checked.
		bool flag = base.IsValidType(value);
		if (flag)
		{
			TimeSpan timeSpan = (TimeSpan)value;
			flag = (timeSpan >= TimeOfDayValue.MinValue && timeSpan <= TimeOfDayValue.MaxValue);
		}
		return flag;
	}

	protected override TimeSpan ReadFromDevice(PlcDeviceConnection connection)
	{
		// The value read passes through StoreValue, so an out-of-range value from the device
		// throws instead of being stored.
		this.StoreValue(connection.ReadTimeOfDay((TimeOfDayValueType)this.Type));
		return this.GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		// The copy at the new address keeps this variable's name and current value.
		return new TimeOfDayValue((PlcValue2)address, this.Name, this.GetInitialValue());
	}

	protected override void WriteToDevice(PlcDeviceConnection connection, TimeSpan value)
	{
		// The device write happens first, so if it throws, the local value stays unchanged.
		connection.WriteTimeOfDay((TimeOfDayValueType)this.Type, value);
		this.StoreValue(value);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TimeSpan MaxValue = TimeOfDayValueType.EndOfDay;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly TimeSpan MinValue = TimeOfDayValueType.StartOfDay;
}
