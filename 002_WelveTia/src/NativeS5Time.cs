/*
 * Holds a single S5Time value as a TimeSpan, written after Int16Tag: reads and writes pass through
 * the connection's S5Time methods. ToTimeSpan and FromTimeSpan convert the packed S5Time word
 * (three BCD digits and a time base) through the core's S5Time coding.
 */
using System;

internal sealed class NativeS5Time : TypedVariable2<TimeSpan>
{
	public NativeS5Time(PlcValue2 address) : this(address, TimeSpan.Zero)
	{
	}

	public NativeS5Time(S5TimeType type) : this(type, TimeSpan.Zero)
	{
	}

	public NativeS5Time(PlcValue2 address, TimeSpan value) : this(S5TimeType.Create39(address), value)
	{
	}

	public NativeS5Time(S5TimeType type, TimeSpan value) : base((PlcTag)type, value)
	{
	}

	public NativeS5Time(PlcValue2 address, TrimmedName name, TimeSpan value) : base((PlcTag)S5TimeType.Create39(address), name, value)
	{
	}

	/// <summary>
	/// The time base the value is coded with: bits 12 and 13 of its S5Time word.
	/// </summary>
	public WelveTia.Advanced.PlcS5TimeOrigin GetOrigin()
	{
		return (WelveTia.Advanced.PlcS5TimeOrigin)(FromTimeSpan(GetInitialValue()) >> 12 & 0x3);
	}

	public static TimeSpan ToTimeSpan(ushort value)
	{
		return WelveTia.Advanced.PlcS5Time.DecodeS5Time(value);
	}

	public static ushort FromTimeSpan(TimeSpan value)
	{
		return WelveTia.Advanced.PlcS5Time.EncodeS5Time(value);
	}

	protected override TimeSpan ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection)
	{
		StoreValue(connection.ReadS5Time((S5TimeType)(object)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		return new NativeS5Time((PlcValue2)address, Name, GetInitialValue());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, TimeSpan value)
	{
		connection.WriteS5Time((S5TimeType)(object)Type, value);
		StoreValue(value);
	}
}
