/*
 * Byte array variable whose elements are ByteTag items named after the array. Constructors take
 * either a ready array tag or an area plus a length or default bytes; with default bytes, their
 * count sets the array size. Reads and writes go through the device connection, and their bytes
 * are copied into the buffer returned by GetInitialValue.
 */
using System;
using Welrator.Advanced;

sealed class ByteArrayValue2 : PlcArrayTag<byte, ByteTag>
{
    public ByteArrayValue2(ByteArrayValue plcArea)
        : base((VariableBase)plcArea, Array.Empty<byte>()) { }

    public ByteArrayValue2(PlcValue2 plcArea, int length)
        : this(ByteArrayValue.Create27(plcArea, length)) { }

    /// <summary>
    /// The array length comes from defaultValue, so passing no bytes gives an empty array.
    /// </summary>
    public ByteArrayValue2(PlcValue2 plcArea, params byte[] defaultValue)
        : this(ByteArrayValue.Create27(plcArea, defaultValue.Length), defaultValue) { }

    public ByteArrayValue2(ByteArrayValue plcArea, params byte[] defaultValue)
        : base((VariableBase)plcArea, defaultValue) { }

    public ByteArrayValue2(PlcValue2 plcArea, TrimmedName name, int length)
        : base((VariableBase)ByteArrayValue.Create27(plcArea, length), name, Array.Empty<byte>()) { }

    public ByteArrayValue2(PlcValue2 plcArea, TrimmedName name, params byte[] defaultValue)
        : base((VariableBase)ByteArrayValue.Create27(plcArea, defaultValue.Length), name, defaultValue) { }

    public ByteArrayValue2(ByteArrayValue plcArea, TrimmedName name, params byte[] defaultValue)
        : base((VariableBase)plcArea, name, defaultValue) { }

    /// <summary>
    /// Names each element after the array and its index, for example "Data[3]" for index 3 of an
    /// array named Data.
    /// </summary>
    protected override ByteTag CreateItem(int index)
    {
        ByteValueType type = (ByteValueType)(object)Type.GetElement(index);
        string name = string.Format("{0}[{1}]", Name, index);
        return new ByteTag(type, (TrimmedName)name, this[index]);
    }

    /// <summary>
    /// Copies only the overlapping part: a 10-byte reply into an 8-byte buffer copies 8 bytes, and
    /// a 6-byte reply fills only the first 6.
    /// </summary>
    protected override byte[] ReadFromDevice(PlcDeviceConnection plcDeviceConnection)
    {
        byte[] o = plcDeviceConnection.ReadByte((ByteArrayValue)(object)Type);
        byte[] d = GetInitialValue();
        Array.Copy(o, d, Math.Min(o.Length, d.Length));
        return GetInitialValue();
    }

    /// <summary>
    /// Builds an array with the same name and element count at the given address.
    /// </summary>
    protected override IPlcVariable CreateView(PlcAddress2 address)
    {
        return new ByteArrayValue2((PlcValue2)address, Name, GetCount());
    }

    /// <summary>
    /// Sends all of o, then copies as many of its bytes as fit into the initial-value buffer.
    /// </summary>
    protected override void WriteToDevice(PlcDeviceConnection plcDeviceConnection, byte[] o)
    {
        plcDeviceConnection.WriteByte((ByteArrayValue)(object)Type, o);
        byte[] d = GetInitialValue();
        Array.Copy(o, d, Math.Min(o.Length, d.Length));
    }
}
