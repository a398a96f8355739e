/*
 * Array tag of unsigned 64-bit values whose elements are LWordFormatter items. It exchanges whole
 * arrays with the device through the connection's UInt64 calls, addressed by its WordVector type.
 */
using System;
using System.Linq;

using Welrator.Advanced;

internal sealed class UInt64Array : PlcArrayTag<ulong, LWordFormatter>
{
    /// <summary>
    /// Constructors that take a count start with an empty value array; those that take values size
    /// the vector to values.Length.
    /// </summary>
    public UInt64Array(WordVector type)
        : base((VariableBase)type, Array.Empty<ulong>())
    {
    }
    public UInt64Array(PlcValue2 location, int count)
        : this(WordVector.Create61(location, count))
    {
    }
    public UInt64Array(PlcValue2 location, params ulong[] values)
        : this(WordVector.Create61(location, values.Length), values)
    {
    }
    public UInt64Array(WordVector type, params ulong[] values)
        : base((VariableBase)type, values)
    {
    }
    public UInt64Array(PlcValue2 location, TrimmedName name, int count)
        : base((VariableBase)WordVector.Create61(location, count), name, Array.Empty<ulong>())
    {
    }
    public UInt64Array(PlcValue2 location, TrimmedName name, params ulong[] values)
        : base((VariableBase)WordVector.Create61(location, values.Length), name, values)
    {
    }
    public UInt64Array(WordVector type, TrimmedName name, params ulong[] values)
        : base((VariableBase)type, name, values)
    {
    }
    /// <summary>
    /// Each element item takes the element type at its index, a name formatted from the array's
    /// name and the index, and the current value at that index.
    /// </summary>
    protected override LWordFormatter CreateItem(int index)
    {
        var itemType = (LWordType)Type.GetElement(index);
        string itemName = string.Format(StringTable.GetString(1156722661), Name, index);
        return new LWordFormatter(itemType, (TrimmedName)itemName, this[index]);
    }
    protected override ulong[] ReadFromDevice(PlcDeviceConnection connection)
    {
        ulong[] values = connection.ReadUInt64((WordVector)Type);
        ulong[] target = GetInitialValue();
        // Copies only as many elements as both arrays hold; for example, 6 values read into a
        // 4-element target copy 4.
        Array.Copy(values, target, Math.Min(values.Length, target.Length));
        return GetInitialValue();
    }
    protected override IPlcVariable CreateView(PlcAddress2 address)
    {
        // A view at another address keeps this array's name and element count.
        return new UInt64Array(address, Name, GetCount());
    }
    protected override void WriteToDevice(PlcDeviceConnection connection, ulong[] values)
    {
        connection.WriteUInt64((WordVector)Type, values);
        ulong[] target = GetInitialValue();
        Array.Copy(values, target, Math.Min(values.Length, target.Length));
    }
}
