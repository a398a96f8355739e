/*
 * Array tag of Int (16-bit) values whose elements are Int16Tag items, written after UInt32ArrayVariable:
 * whole arrays pass through the connection's ReadInt16/WriteInt16 calls for its Int16Array type.
 */
using System;
using Welrator.Advanced;

internal sealed class NativeInt16Array : PlcArrayTag<short, Int16Tag>
{
	public NativeInt16Array(Int16Array type) : base((VariableBase)type, Array.Empty<short>())
	{
	}

	public NativeInt16Array(PlcValue2 source, int length) : this(Int16Array.Create19(source, length))
	{
	}

	public NativeInt16Array(PlcValue2 source, params short[] values) : this(Int16Array.Create19(source, values.Length), values)
	{
	}

	public NativeInt16Array(Int16Array type, params short[] values) : base((VariableBase)type, values)
	{
	}

	public NativeInt16Array(PlcValue2 source, TrimmedName name, int length) : base((VariableBase)Int16Array.Create19(source, length), name, Array.Empty<short>())
	{
	}

	protected override Int16Tag CreateItem(int index)
	{
		Int16DataType itemType = (Int16DataType)Type.GetElement(index);
		string name = String.Format("{0}[{1}]", Name, index);
		return new Int16Tag(itemType, (TrimmedName)name, this[index]);
	}

	protected override short[] ReadFromDevice(PlcDeviceConnection connection)
	{
		short[] values = connection.ReadInt16((Int16Array)Type);
		short[] buffer = GetInitialValue();
		Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		return new NativeInt16Array((PlcValue2)address, Name, GetCount());
	}

	protected override void WriteToDevice(PlcDeviceConnection connection, short[] values)
	{
		connection.WriteInt16((Int16Array)Type, values);
		short[] buffer = GetInitialValue();
		Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
	}
}
