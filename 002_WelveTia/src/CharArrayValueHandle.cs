/*
 * Array tag of Char values whose elements are CharTag items, written after UInt32ArrayVariable:
 * whole arrays pass through the connection's ReadChar/WriteChar calls for its CharVector type.
 */
using System;
using Welrator.Advanced;

internal sealed class CharArrayValueHandle : PlcArrayTag<char, CharTag>
{
	public CharArrayValueHandle(CharVector type) : base((VariableBase)type, Array.Empty<char>())
	{
	}

	public CharArrayValueHandle(PlcValue2 source, int length) : this(CharVector.Create9(source, length))
	{
	}

	public CharArrayValueHandle(PlcValue2 source, params char[] values) : this(CharVector.Create9(source, values.Length), values)
	{
	}

	public CharArrayValueHandle(CharVector type, params char[] values) : base((VariableBase)type, values)
	{
	}

	public CharArrayValueHandle(PlcValue2 source, TrimmedName name, int length) : base((VariableBase)CharVector.Create9(source, length), name, Array.Empty<char>())
	{
	}

	protected override CharTag CreateItem(int index)
	{
		CharDataType itemType = (CharDataType)Type.GetElement(index);
		string name = String.Format("{0}[{1}]", Name, index);
		return new CharTag(itemType, (TrimmedName)name, this[index]);
	}

	protected override char[] ReadFromDevice(PlcDeviceConnection connection)
	{
		char[] values = connection.ReadChar((CharVector)Type);
		char[] buffer = GetInitialValue();
		Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		return new CharArrayValueHandle((PlcValue2)address, Name, GetCount());
	}

	protected override void WriteToDevice(PlcDeviceConnection connection, char[] values)
	{
		connection.WriteChar((CharVector)Type, values);
		char[] buffer = GetInitialValue();
		Array.Copy(values, buffer, Math.Min(values.Length, buffer.Length));
	}
}
