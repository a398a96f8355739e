/*
 * Holds a string tag whose text is fetched from a PLC memory area once, in the constructor, and
 * then read again on demand through ReadValue. The constructor checks that the descriptor's value
 * type is String and loads the initial block from the descriptor's area, number, byte offset and
 * length. After that, each read passes the cached m_Value into the reader and stores what comes
 * back. A null result is handed to callers as an empty string.
 */
using System;

internal sealed class PlcStringTag<T0, T1> : ConvertingTagBase<T0, T1>
{
    private T0 m_Value;

    public PlcStringTag(TagDescriptor rParent)
        : base(rParent)
    {
        // The cache starts at default so the first block read has a slot to fill by reference.
        m_Value = default(T0);
        if (GetDescriptor().GetValueType() == PlcValueType.String)
        {
            RegisterInitObject<string>(ReadRaw);
            return;
        }

        // Any descriptor type other than String is rejected here, so every instance holds a string
        // descriptor.
        throw new NotSupportedException();
    }

    public override T1 ReadValue()
    {
        if (GetDescriptor().GetValueType() == PlcValueType.String)
        {
            var tvalue = (T1)(object)Value_RequestMultistring<string, string>(new RawReader<string>(ReadRaw));
            // A null read result becomes string.Empty, so callers of a String tag never get null.
            if ((object)tvalue == null)
            {
                return (T1)(object)string.Empty;
            }

            else
            {
                return tvalue;
            }
        }
        return default(T1);
    }

    private TResultData Value_RequestMultistring<TRawData, TResultData>(RawReader<TRawData> fReadMethod)
    {
        // Raw and result types are the same here, so the conversion only recasts the value through
        // object.
        return Value_RequestMultistring<TRawData, TResultData>(fReadMethod, rawData => (TResultData)(object)rawData);
    }

    private TResultData Value_RequestMultistring<TRawData, TResultData>(
        RawReader<TRawData> fReadMethod,
        Func<TRawData, TResultData> fConvertMethod)
    {
        // The cached value goes in by reference and the reader's output is written back, so
        // m_Value always holds the last value read.
        TRawData RawData = (TRawData)(object)m_Value;
        fReadMethod(ref RawData);
        m_Value = (T0)(object)RawData;
        return fConvertMethod(RawData);
    }

    private void RegisterInitObject<TRawData>(RawBlockReader<TRawData> fReadMethod)
    {
        Connection tAlgPacket = GetDescriptor().GetAddress();
        TRawData RawData = (TRawData)(object)m_Value;
        // An area number of -1 is sent to the reader as 0; for example, an address with area -1
        // and byte offset 10 is read from area 0, offset 10.
        fReadMethod(TypeCodes.GetCharCode(tAlgPacket.GetAreaType()), tAlgPacket.GetAreaNumber() == -1 ? 0 : tAlgPacket.GetAreaNumber(), tAlgPacket.GetByteOffset(), GetDescriptor().GetLength(), ref RawData);
        m_Value = (T0)(object)RawData;
    }

    private delegate int RawReader<T2>(ref T2 value);

    private delegate int RawBlockReader<T2>(char areaCode, int areaNumber, int byteOffset, int length, ref T2 value);

}
