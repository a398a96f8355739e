/*
 * Holds a single DWord value typed as UInt32, written after Int16Tag: reads and writes pass
 * through the connection's UInt32 methods, and a write stores the value only after the device
 * write returns.
 */
using System;

internal sealed class DWordTag : TypedVariable2<UInt32>
{
	public DWordTag(DWordValueType type) : this(type, (UInt32)0)
	{
	}

	public DWordTag(DWordValueType type, UInt32 value) : base((PlcTag)type, value)
	{
	}

	public DWordTag(PlcValue2 address, TrimmedName name, UInt32 value) : this(DWordValueType.Create53(address), name, value)
	{
	}

	public DWordTag(DWordValueType type, TrimmedName name, UInt32 value) : base((PlcTag)type, name, value)
	{
	}

	protected override UInt32 ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection)
	{
		StoreValue(connection.ReadUInt32((DWordValueType)(object)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		return new DWordTag((PlcValue2)address, Name, GetInitialValue());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, UInt32 value)
	{
		connection.WriteUInt32((DWordValueType)(object)Type, value);
		StoreValue(value);
	}
}
