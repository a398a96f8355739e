/*
 * Date-and-time controller variable limited to MinValue through MaxValue from DateTimeTag2, with
 * that range checked in the constructors, in StoreValue and in IsValidType. Constructors
 * default the value to MinValue. ToBytes and FromBytes convert between DateTime and an 8-byte
 * layout of BCD fields, and device reads and writes go through the connection's DateTime calls.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
internal sealed class DateTimeVariable2 : TypedVariable2<DateTime>
{
	public DateTimeVariable2(PlcValue2 oAddress) : this(oAddress, MinValue)
	{
	}
	public DateTimeVariable2(DateTimeTag2 oType) : this(oType, MinValue)
	{
	}
	public DateTimeVariable2(PlcValue2 oAddress, DateTime oValue) : this(DateTimeTag2.Create30(oAddress), oValue)
	{
	}
	public DateTimeVariable2(DateTimeTag2 oType, DateTime oValue) : base(oType, oValue)
	{
		if (oValue < MinValue || oValue > MaxValue)
		{
			throw new ArgumentOutOfRangeException(nameof(oValue));
		}
	}
	public DateTimeVariable2(PlcValue2 oAddress, TrimmedName oName) : this(oAddress, oName, MinValue)
	{
	}
	public DateTimeVariable2(DateTimeTag2 oType, TrimmedName oName) : this(oType, oName, MinValue)
	{
	}
	public DateTimeVariable2(PlcValue2 oAddress, TrimmedName oName, DateTime oValue) : this(DateTimeTag2.Create30(oAddress), oName, oValue)
	{
	}
	public DateTimeVariable2(DateTimeTag2 oType, TrimmedName oName, DateTime oValue) : base(oType, oName, oValue)
	{
		if (oValue < MinValue || oValue > MaxValue)
		{
			throw new ArgumentOutOfRangeException(nameof(oValue));
		}
	}
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly DateTime MaxValue = DateTimeTag2.MaxDateTime;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static readonly DateTime MinValue = DateTimeTag2.Epoch;
	[SpecialName]
	public override DateTime GetInitialValue()
	{
		return base.GetInitialValue();
	}
	[SpecialName]
	public override void StoreValue(DateTime value)
	{
		ArgumentGuard.ValidateNotNull(value, nameof(value), false);
		if (value < MinValue || value > MaxValue)
		{
			throw new ArgumentOutOfRangeException(nameof(value));
		}
		base.StoreValue(value);
	}
	public static byte[] ToBytes(DateTime oValue)
	{
		byte[] bytes = new byte[8];
		// Only two year digits are stored: 1995 gives 95 and 2024 gives 24.
		if (oValue.Year < 2000)
		{
			bytes[0] = BcdConverter.GetBcd(oValue.Year - 1900);
		}
		else
		{
			bytes[0] = BcdConverter.GetBcd(oValue.Year - 2000);
		}
		bytes[1] = BcdConverter.GetBcd(oValue.Month);
		bytes[2] = BcdConverter.GetBcd(oValue.Day);
		bytes[3] = BcdConverter.GetBcd(oValue.Hour);
		bytes[4] = BcdConverter.GetBcd(oValue.Minute);
		bytes[5] = BcdConverter.GetBcd(oValue.Second);
		// Milliseconds are split into decimal digits: 473 gives byte 6 = 0x47 (hundreds and tens)
		// and a high nibble of 3 in byte 7.
		int iMillisecond = oValue.Millisecond;
		int iHundreds = iMillisecond / 100;
		bytes[6] = (byte)(iHundreds << 4);
		bytes[6] |= (byte)((iMillisecond - iHundreds * 100) / 10);
		bytes[7] = (byte)(iMillisecond % 10 << 4);
		// The low nibble of byte 7 holds the weekday counted from Sunday = 1, so a Monday at 473
		// ms gives 0x32.
		bytes[7] |= (byte)((int)oValue.DayOfWeek + 1);
		return bytes;
	}
	public static DateTime FromBytes(byte[] bytes)
	{
		ArgumentGuard.ValidateInRange<int>(bytes.Length, nameof(bytes), 8, int.MaxValue);
		int iYear = BcdConverter.ToInt32(bytes[0]);
		// Two-digit years below 90 are read as 20xx and the rest as 19xx, so 24 gives 2024 and 95
		// gives 1995.
		if (iYear < 90)
		{
			iYear += 2000;
		}
		else
		{
			iYear += 1900;
		}
		int iMonth = BcdConverter.ToInt32(bytes[1]);
		int iDay = BcdConverter.ToInt32(bytes[2]);
		int iHour = BcdConverter.ToInt32(bytes[3]);
		int iMinute = BcdConverter.ToInt32(bytes[4]);
		int iSecond = BcdConverter.ToInt32(bytes[5]);
		// Rebuilds milliseconds from the three nibbles written by ToBytes; the weekday nibble is
		// not read back.
		int iHundreds = ((bytes[6] & 0xF0) >> 4) * 100;
		int iTens = (bytes[6] & 0x0F) * 10;
		int iOnes = (bytes[7] & 0xF0) >> 4;
		int iMillisecond = iHundreds + iTens + iOnes;
		// A zero month or day is raised to 1 so that the DateTime constructor accepts it.
		if (iMonth == 0)
		{
			iMonth = 1;
		}
		if (iDay == 0)
		{
			iDay = 1;
		}
		return new DateTime(iYear, iMonth, iDay, iHour, iMinute, iSecond, iMillisecond);
	}
	/// <summary>
	/// Adds the range check to the base type check, so a DateTime outside MinValue to MaxValue
	/// counts as invalid.
	/// </summary>
	public override bool IsValidType(object oValue)
	{
		bool result = base.IsValidType(oValue);
		if (result)
		{
			DateTime value = (DateTime)oValue;
			result = value >= MinValue && value <= MaxValue;
		}
		return result;
	}
	protected override DateTime ReadFromDevice(Welrator.Advanced.PlcDeviceConnection oPlcConnection)
	{
		this.StoreValue(oPlcConnection.ReadDateTime((DateTimeTag2)this.Type));
		return this.GetInitialValue();
	}
	protected override IPlcVariable CreateView(PlcAddress2 oAddress)
	{
		return new DateTimeVariable2((PlcValue2)oAddress, this.Name, this.GetInitialValue());
	}
	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection oPlcConnection, DateTime oValue)
	{
		oPlcConnection.WriteDateTime((DateTimeTag2)this.Type, oValue);
		this.StoreValue(oValue);
	}
}
