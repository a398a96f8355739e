/*
 * Builds a typed array tag and fills it from PLC memory as it is constructed. The descriptor's
 * value type picks a CLR element type and a reader; for example, Int maps to short and Word maps
 * to ushort. Bool is the only type read with the bit-offset reader, since bits can start inside a
 * byte. A buffer sized by GetElementCount is filled from the descriptor's area, number and offsets
 * and then kept as m_Value. After that, the constructor passes pValue to
 * ReadsychronousFromOutSource, so the value from the caller is handled after the PLC read.
 */
using System;

internal sealed class ArrayTag<T0, T1> : TypedValueBase<T0[], T1[]>
{
    private T0[] m_Value;

    public ArrayTag(TagDescriptor rParent, T1[] pValue) : base(rParent, pValue)
    {
        // The value type is read once and tested in turn; any type not listed throws
        // NotSupportedException before any read takes place.
        PlcValueType tAlgVarType = GetTagDescriptor().GetValueType();
        if (tAlgVarType == PlcValueType.Bool)
        {
            // Bool elements come back as bytes, one per element, through the reader that also
            // takes the bit offset.
            RegisterInitObject<byte>(ReadArrayData);
        }
        else if (tAlgVarType == PlcValueType.Byte)
        {
            RegisterInitObjectInt<byte>(ReadArrayData);
        }
        else if (tAlgVarType == PlcValueType.Char)
        {
            RegisterInitObjectInt<char>(ReadArrayData);
        }
        else if (tAlgVarType == PlcValueType.Double)
        {
            RegisterInitObjectInt<double>(ReadArrayValues);
        }
        else if (tAlgVarType == PlcValueType.Int)
        {
            RegisterInitObjectInt<short>(ReadArrayItems);
        }
        else if (tAlgVarType == PlcValueType.DInt)
        {
            RegisterInitObjectInt<int>(ReadArrayValues);
        }
        else if (tAlgVarType == PlcValueType.LInt)
        {
            RegisterInitObjectInt<long>(ReadArrayData);
        }
        else if (tAlgVarType == PlcValueType.Real)
        {
            RegisterInitObjectInt<float>(ReadArrayValues);
        }
        else if (tAlgVarType == PlcValueType.LReal)
        {
            RegisterInitObjectInt<double>(ReadArrayItems);
        }
        else if (tAlgVarType == PlcValueType.Word)
        {
            RegisterInitObjectInt<ushort>(ReadArrayValues);
        }
        else if (tAlgVarType == PlcValueType.DWord)
        {
            RegisterInitObjectInt<uint>(ReadArrayValues);

        }
        else if (tAlgVarType == PlcValueType.LWord)
        {
            RegisterInitObjectInt<ulong>(ReadArrayData);
        }
        else
        {
            throw new NotSupportedException();
        }

        // This runs only after the buffer has been loaded, so it sees m_Value already filled.
        ReadsychronousFromOutSource(pValue);
    }


    public override object GetArrayValue()
    {
        return m_Value;
    }


    private void RegisterInitObjectInt<TRawData>(ArrayReader<TRawData> fReadMethod)
    {
        Connection tAlgPacket = GetTagDescriptor().GetAddress();
        // The buffer length is the element count, and it doubles as the length argument, so the
        // reader is asked for exactly as many elements as the buffer holds.
        TRawData[] RawData = new TRawData[GetElementCount()];
        // An area number of -1 is mapped to 0, the same as in the bit-offset variant below.
        fReadMethod(TypeCodes.GetCharCode(tAlgPacket.GetAreaType()), tAlgPacket.GetAreaNumber() == -1 ? 0 : tAlgPacket.GetAreaNumber(), tAlgPacket.GetByteOffset(), RawData.Length, RawData);
        m_Value = (T0[])(object)RawData;
    }

    private void RegisterInitObject<TRawData>(ArrayReaderEx<TRawData> fReadMethod)
    {
        Connection tAlgPacket = GetTagDescriptor().GetAddress();
        TRawData[] RawData = new TRawData[GetElementCount()];
        // This differs from the method above only in passing the address's bit offset.
        fReadMethod(TypeCodes.GetCharCode(tAlgPacket.GetAreaType()), tAlgPacket.GetAreaNumber() == -1 ? 0 : tAlgPacket.GetAreaNumber(), tAlgPacket.GetByteOffset(), tAlgPacket.GetBitOffset(), RawData.Length, RawData);
        m_Value = (T0[])(object)RawData;
    }

    private delegate int ArrayReader<T2>(char areaCode, int areaNumber, int byteOffset, int length, T2[] values);

    private delegate int ArrayReaderEx<T2>(char areaCode, int areaNumber, int byteOffset, int bitOffset, int length, T2[] values);

}
