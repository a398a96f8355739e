/*
 * Holds a single LWord value typed as UInt64, written after Int16Tag: reads and writes pass
 * through the connection's UInt64 methods, and a write stores the value only after the device
 * write returns.
 */
using System;

internal sealed class LWordFormatter : TypedVariable2<UInt64>
{
	public LWordFormatter(PlcValue2 address) : this(LWordType.Create37(address), (UInt64)0)
	{
	}

	public LWordFormatter(LWordType type) : this(type, (UInt64)0)
	{
	}

	public LWordFormatter(LWordType type, UInt64 value) : base((PlcTag)type, value)
	{
	}

	public LWordFormatter(PlcValue2 address, TrimmedName name, UInt64 value) : this(LWordType.Create37(address), name, value)
	{
	}

	public LWordFormatter(LWordType type, TrimmedName name, UInt64 value) : base((PlcTag)type, name, value)
	{
	}

	protected override UInt64 ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection)
	{
		StoreValue(connection.ReadUInt64((LWordType)(object)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		return new LWordFormatter((PlcValue2)address, Name, GetInitialValue());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, UInt64 value)
	{
		connection.WriteUInt64((LWordType)(object)Type, value);
		StoreValue(value);
	}
}
