/*
 * A date-typed PLC value whose stored date must stay within the static MinDate..MaxDate range. All
 * constructors chain into two range-checking constructors, and those without a value start at
 * MinDate. The DateValue setter rejects dates out of range and stores only the date part.
 * ReadValue passes the device result through that setter, so reads are range-checked and truncated
 * too. WriteValue sends the value to the connection and then updates the local copy. CreateCopy
 * builds a new instance for another address, reusing Name as key and carrying the current date.
 */
using System;
using System.Diagnostics;
using Welrator.Advanced;

internal sealed class PlcDateValue : PlcTypedValue<DateTime>
{
	/// <summary>
	/// Upper bound, inclusive, checked by both value-taking constructors, the setter and
	/// IsValidValue.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly DateTime MaxDate = DateTimeSource.zd;

	/// <summary>
	/// Lower bound, inclusive, and also the starting value for every constructor that takes no
	/// date.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly DateTime MinDate = DateTimeSource.ze;

	public PlcDateValue(Address address)
		: this(address, MinDate)
	{
	}

	public PlcDateValue(DateTimeSource source)
		: this(source, MinDate)
	{
	}

	public PlcDateValue(Address address, DateTime value)
		: this(DateTimeSource.zh(address), value)
	{
	}

	public PlcDateValue(DateTimeSource source, DateTime value)
		: base((Address2)source, value)
	{
		// The base constructor has already received the value when this check runs, so a rejected
		// date still throws but only after base construction. The time of day is not dropped here,
		// unlike in the setter.
		if (value < MinDate || value > MaxDate)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955384682));
		}
	}

	public PlcDateValue(Address address, CacheKey key)
		: this(address, key, MinDate)
	{
	}

	public PlcDateValue(DateTimeSource source, CacheKey key)
		: this(source, key, MinDate)
	{
	}

	public PlcDateValue(Address address, CacheKey key, DateTime value)
		: this(DateTimeSource.zh(address), key, value)
	{
	}

	public PlcDateValue(DateTimeSource source, CacheKey key, DateTime value)
		: base((Address2)source, key, value)
	{
		if (value < MinDate || value > MaxDate)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955384693));
		}
	}

	public override DateTime DateValue()
	{
		return base.DateValue();
	}

	public override void DateValue(DateTime value)
	{
		Guard.bqp(value, ResourceStrings2.GetString(-1955382219), false);
		// Range is checked on the full value before truncation, so a date on MaxDate with a time
		// later than MaxDate's own time is rejected rather than truncated.
		if (value < MinDate || value > MaxDate)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955384580));
		}
		// Only the date part is kept, so any time of day is stored as midnight of the same day.
		base.DateValue(value.Date);
	}

	public override bool IsValidValue(object value)
	{
		bool result = base.IsValidValue(value);
		if (result)
		{
			DateTime dateTime = (DateTime)value;
			// Base validation has to pass first; only then is the range applied, inclusive at both
			// ends.
			result = dateTime >= MinDate && dateTime <= MaxDate;
		}
		return result;
	}

	protected override DateTime ReadValue(PlcDeviceConnection connection)
	{
		// Going through the setter applies the range check and truncation to what the device
		// returns, then the stored value is returned.
		DateValue(connection.ReadDate(Type));
		return DateValue();
	}

	protected override NativeValueBase CreateCopy(AccessContext context)
	{
		return new PlcDateValue((Address)context, Name, DateValue());
	}

	protected override void WriteValue(PlcDeviceConnection connection, DateTime value)
	{
		// The device is written first, so if WriteDate throws the local value stays unchanged.
		connection.WriteDate(Type, value);
		DateValue(value);
	}
}
