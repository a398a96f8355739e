/*
 * Array tag of Double values whose elements are LRealTag items, written after UInt32ArrayVariable:
 * whole arrays pass through the connection's ReadDouble/WriteDouble calls for its DoubleArray type.
 */
using System;
using Welrator.Advanced;

internal sealed class ArrayView : PlcArrayTag<double, LRealTag>
{
	public ArrayView(DoubleArray type) : base((VariableBase)type, Array.Empty<double>())
	{
	}

	public ArrayView(PlcValue2 source, int length) : this(DoubleArray.Create21(source, length))
	{
	}

	public ArrayView(PlcValue2 source, params double[] values) : this(DoubleArray.Create21(source, values.Length), values)
	{
	}

	public ArrayView(DoubleArray type, params double[] values) : base((VariableBase)type, values)
	{
	}

	public ArrayView(PlcValue2 source, TrimmedName name, int length) : base((VariableBase)DoubleArray.Create21(source, length), name, Array.Empty<double>())
	{
	}

	protected override LRealTag CreateItem(int index)
	{
		RealValue itemType = (RealValue)Type.GetElement(index);
		string name = String.Format("{0}[{1}]", Name, index);
		return new LRealTag(itemType, (TrimmedName)name, this[index]);
	}

	protected override double[] ReadFromDevice(PlcDeviceConnection connection)
	{
		double[] values = connection.ReadDouble((DoubleArray)Type);
		double[] buffer = GetInitialValue();
		Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		return new ArrayView((PlcValue2)address, Name, GetCount());
	}

	protected override void WriteToDevice(PlcDeviceConnection connection, double[] values)
	{
		connection.WriteDouble((DoubleArray)Type, values);
		double[] buffer = GetInitialValue();
		Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
	}
}
