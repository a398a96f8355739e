/*
 * Adapts an array-typed PLC tag to a typed value. It keeps one raw buffer sized to the tag's
 * element count, loads it once in the constructor through a reader picked by the tag's data type,
 * and on each ReadValue2 refills the same buffer and converts it to the value array. TRaw and
 * TValue must match the element type that the data type's branch uses, because the buffer and the
 * result are cast through object and a mismatch fails at runtime with an invalid cast.
 */
using System;

using Welrator.Advanced;

internal sealed class ArrayAdapter<TRaw, TValue> : GenericValue<TRaw[], TValue[]>
{
    /// <summary>
    /// Reader for bit-addressed blocks, which also takes the bit index within the start byte; it is
    /// used only for Bool arrays.
    /// </summary>
    private delegate int MaskedBlockReader<T>(char area, int areaNumber, int byteOffset, int bitIndex, int count, T[] values);
    private delegate int ArrayReader<T>(T[] values);
    private delegate int BlockReader<T>(char area, int areaNumber, int byteOffset, int count, T[] values);
    /// <summary>
    /// Raw element storage shared by the constructor and every read. Its length, fixed at
    /// construction, is the element count passed to every reader.
    /// </summary>
    private TRaw[] buffer;
    public ArrayAdapter(PlcTag tag)
        : base(tag)
    {
        // Allocated before the type switch so every reader fills an array of exactly GetCount()
        // elements.
        buffer = new TRaw[GetCount()];
        PlcDataType dataType = GetTag().GetDataType();
        // Bool is the only type read with a bit index; every other type starts at a whole byte
        // offset.
        if (dataType == PlcDataType.Bool)
        {
            ReadMaskedBlock(new MaskedBlockReader<byte>(WriteByteArray));
            return;
        }
        if (dataType == PlcDataType.Byte)
        {
            ReadBlock(new BlockReader<byte>(WriteByteSlotArray));
            return;
        }
        if (dataType == PlcDataType.Char)
        {
            ReadBlock(new BlockReader<char>(WriteCharSlotArray));
            return;
        }
        if (dataType == PlcDataType.Double)
        {
            ReadBlock(new BlockReader<double>(PackDoubleArray));
            return;
        }
        if (dataType == PlcDataType.Int)
        {
            ReadBlock(new BlockReader<short>(FillInt16Array));
            return;
        }
        if (dataType == PlcDataType.DInt)
        {
            ReadBlock(new BlockReader<int>(EmitInt32Array));
            return;
        }
        if (dataType == PlcDataType.LInt)
        {
            ReadBlock(new BlockReader<long>(WriteInt64Array));
            return;
        }
        if (dataType == PlcDataType.Real)
        {
            ReadBlock(new BlockReader<float>(PackSingleArray));
            return;
        }
        if (dataType == PlcDataType.LReal)
        {
            ReadBlock(new BlockReader<double>(ChunkDoubleArray));
            return;
        }
        if (dataType == PlcDataType.Word)
        {
            ReadBlock(new BlockReader<ushort>(StoreUInt16Array));
            return;
        }
        if (dataType == PlcDataType.DWord)
        {
            ReadBlock(new BlockReader<uint>(EmitUInt32Array));
            return;
        }
        if (dataType == PlcDataType.LWord)
        {
            ReadBlock(new BlockReader<ulong>(WriteUInt64Array));
            return;
        }
        // An unlisted data type makes construction fail, whereas ReadValue2 returns null for the
        // same case.
        throw new NotSupportedException();
    }
    public override TValue[] ReadValue2()
    {
        var dataType = GetTag().GetDataType();
        if (dataType == PlcDataType.Bool)
        {
            // Bool elements come back as bytes and become true for any nonzero byte; for example
            // 0, 1 and 255 give false, true and true.
            return (TValue[])(object)ReadConvertedArray(new ArrayReader<byte>(ReadByteArray), b => b != 0);
        }
        if (dataType == PlcDataType.Byte)
        {
            return (TValue[])(object)ReadArray<byte, byte>(new ArrayReader<byte>(ReadByteArray));
        }
        if (dataType == PlcDataType.Char)
        {
            return (TValue[])(object)ReadArray<char, char>(new ArrayReader<char>(ReadCharArray));
        }
        if (dataType == PlcDataType.Double)
        {
            // Double and LReal both read through ReadDoubleArray here, although the constructor
            // loads them with different readers.
            return (TValue[])(object)ReadArray<double, double>(new ArrayReader<double>(ReadDoubleArray));
        }
        if (dataType == PlcDataType.Int)
        {
            return (TValue[])(object)ReadArray<short, short>(new ArrayReader<short>(ReadInt16Array));
        }
        if (dataType == PlcDataType.DInt)
        {
            return (TValue[])(object)ReadArray<int, int>(new ArrayReader<int>(GetData));
        }
        if (dataType == PlcDataType.LInt)
        {
            return (TValue[])(object)ReadArray<long, long>(new ArrayReader<long>(ReadInt64Array));
        }
        if (dataType == PlcDataType.Real)
        {
            return (TValue[])(object)ReadArray<float, float>(new ArrayReader<float>(ReadSingleArray));
        }
        if (dataType == PlcDataType.LReal)
        {
            return (TValue[])(object)ReadArray<double, double>(new ArrayReader<double>(ReadDoubleArray));
        }
        if (dataType == PlcDataType.Word)
        {
            return (TValue[])(object)ReadArray<ushort, ushort>(new ArrayReader<ushort>(ReadUInt16Array));
        }
        if (dataType == PlcDataType.DWord)
        {
            return (TValue[])(object)ReadArray<uint, uint>(new ArrayReader<uint>(ReadUInt32Array));
        }
        if (dataType == PlcDataType.LWord)
        {
            return (TValue[])(object)ReadArray<ulong, ulong>(new ArrayReader<ulong>(ReadUInt64Array));
        }
        return null;
    }
    private TResultData[] ReadArray<TRawData, TResultData>(ArrayReader<TRawData> reader)
    {
        return ReadConvertedArray(reader, item => (TResultData)(object)item);
    }
    /// <summary>
    /// Casts the buffer to the reader's element type, lets the reader fill it in place and stores
    /// it back, then builds a new converted array, so the returned array never shares storage with
    /// the buffer. The int the reader returns is ignored.
    /// </summary>
    private TResultData[] ReadConvertedArray<TRawData, TResultData>(ArrayReader<TRawData> reader, Func<TRawData, TResultData> converter)
    {
        Func<TRawData, TResultData> convert = converter.Invoke;
        TRawData[] values = (TRawData[])(object)buffer;
        reader(values);
        buffer = (TRaw[])(object)values;
        return Array.ConvertAll(values, item => 
        {
            return convert(item);
        });
    }
    private void ReadBlock<TRawData>(BlockReader<TRawData> reader)
    {
        var address = GetTag().Create();
        TRawData[] values = (TRawData[])(object)buffer;
        // An area number of -1 is sent as 0. The element count is the buffer length and is not
        // read from the tag again.
        reader(DataTypeMapper.ToChar(address.GetAreaType()), address.GetAreaNumber() == -1 ? 0 : address.GetAreaNumber(), address.GetByteOffset(), values.Length, values);
        buffer = (TRaw[])(object)values;
    }
    private void ReadMaskedBlock<TRawData>(MaskedBlockReader<TRawData> reader)
    {
        var address = GetTag().Create();
        TRawData[] values = (TRawData[])(object)buffer;
        reader(DataTypeMapper.ToChar(address.GetAreaType()), address.GetAreaNumber() == -1 ? 0 : address.GetAreaNumber(), address.GetByteOffset(), address.GetBitIndex(), values.Length, values);
        buffer = (TRaw[])(object)values;
    }
}
