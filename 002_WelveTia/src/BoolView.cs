/*
 * Array tag of Bool values whose elements are BoolTag items, written after UInt32ArrayVariable:
 * whole arrays pass through the connection's ReadBoolean/WriteBoolean calls for its BoolVector type.
 */
using System;
using Welrator.Advanced;

internal sealed class BoolView : PlcArrayTag<bool, BoolTag>
{
	public BoolView(BoolVector type) : base((VariableBase)type, Array.Empty<bool>())
	{
	}

	public BoolView(PlcValue2 source, int length) : this(BoolVector.Create11(source, length))
	{
	}

	public BoolView(PlcValue2 source, params bool[] values) : this(BoolVector.Create11(source, values.Length), values)
	{
	}

	public BoolView(BoolVector type, params bool[] values) : base((VariableBase)type, values)
	{
	}

	public BoolView(PlcValue2 source, TrimmedName name, int length) : base((VariableBase)BoolVector.Create11(source, length), name, Array.Empty<bool>())
	{
	}

	protected override BoolTag CreateItem(int index)
	{
		BooleanValue itemType = (BooleanValue)Type.GetElement(index);
		string name = String.Format("{0}[{1}]", Name, index);
		return new BoolTag(itemType, (TrimmedName)name, this[index]);
	}

	protected override bool[] ReadFromDevice(PlcDeviceConnection connection)
	{
		bool[] values = connection.ReadBoolean((BoolVector)Type);
		bool[] buffer = GetInitialValue();
		Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		return new BoolView((PlcValue2)address, Name, GetCount());
	}

	protected override void WriteToDevice(PlcDeviceConnection connection, bool[] values)
	{
		connection.WriteBoolean((BoolVector)Type, values);
		bool[] buffer = GetInitialValue();
		Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
	}
}
