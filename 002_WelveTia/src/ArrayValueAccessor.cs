/*
 * Reads and writes an array-valued PLC item by choosing, from the item's DataType, an element type
 * for the raw buffer and one of DoConvert, DoConvertTo or DoConvertSigned, then calling that
 * method with the item's device character, block number, offset and, for Bool, a bit number. The
 * constructor runs the read dispatch once with a buffer of Count elements and then passes
 * startValue through SetValue, so building an instance performs a read followed by a write.
 * SetValue turns the incoming object into the raw form for its type and wraps single values in a
 * one-element array. It calls the write dispatch and only then stores the object in the base
 * class.
 */
using System;

internal sealed class ArrayValueAccessor<TRawData, TPlc> : ValueHolderBase<TRawData[], TPlc>
{
    /// <summary>
    /// Write shape for bit-addressed items: the bit number sits between the offset and the element
    /// count, and only the Bool branch of SetValue uses it.
    /// </summary>
    private delegate int WriteExtendedDelegate<T2>(char device, int db, int offset, int bitNumber, int elementCount, T2[] rawData);

    private delegate int WriteDelegate<T2>(char device, int db, int offset, int elementCount, T2[] rawData);

    /// <summary>
    /// Read counterpart of the extended write shape, used only by the Bool branch of the
    /// constructor.
    /// </summary>
    private delegate int ReadExtendedDelegate<T2>(char device, int db, int offset, int bitNumber, int elementCount, T2[] rawData);

    private delegate int ReadDelegate<T2>(char device, int db, int offset, int elementCount, T2[] rawData);

    /// <summary>
    /// Any DataType outside the listed ones throws NotSupportedException before SetValue runs, so
    /// nothing is written for it.
    /// </summary>
    public ArrayValueAccessor(Address2 type, TPlc startValue) : base(type, startValue)
    {
        DataType dataType = GetPlcDeviceType().DataType;
        if (dataType == DataType.Bool)
        {
            // Bool is the only type addressed down to a bit, which is why it takes the extended
            // delegate that also passes BitNumber.
            CreateConvert<byte>(new ReadExtendedDelegate<byte>(DoConvertTo));
        }
        else if (dataType == DataType.Byte)
        {
            CreateConvert<byte>(new ReadDelegate<byte>(DoConvertTo));
        }
        else if (dataType == DataType.Char)
        {
            CreateConvert<char>(new ReadDelegate<char>(DoConvertTo));
        }
        else if (dataType == DataType.Double)
        {
            CreateConvert<double>(new ReadDelegate<double>(DoConvert));
        }
        else if (dataType == DataType.Int)
        {
            CreateConvert<short>(new ReadDelegate<short>(DoConvertSigned));
        }
        else if (dataType == DataType.DInt)
        {
            CreateConvert<int>(new ReadDelegate<int>(DoConvertSigned));
        }
        else if (dataType == DataType.LInt)
        {
            CreateConvert<long>(new ReadDelegate<long>(DoConvertTo));
        }
        else if (dataType == DataType.Real)
        {
            CreateConvert<float>(new ReadDelegate<float>(DoConvert));
        }
        else if (dataType == DataType.LReal)
        {
            CreateConvert<double>(new ReadDelegate<double>(DoConvertSigned));
        }
        else if (dataType == DataType.Word)
        {
            CreateConvert<ushort>(new ReadDelegate<ushort>(DoConvert));
        }
        else if (dataType == DataType.DWord)
        {
            CreateConvert<uint>(new ReadDelegate<uint>(DoConvert));
        }
        else if (dataType == DataType.LWord)
        {
            CreateConvert<ulong>(new ReadDelegate<ulong>(DoConvertTo));
        }
        else if (dataType == DataType.Date)
        {
            CreateConvert<ushort>(new ReadDelegate<ushort>(DoConvert));
        }
        else if (dataType == DataType.DateTime)
        {
            // DateTime and DateTimeLong are read as raw byte buffers; SetValue encodes them to
            // bytes with their own codecs.
            CreateConvert<byte>(new ReadDelegate<byte>(DoConvertTo));
        }
        else if (dataType == DataType.DateTimeLong)
        {
            CreateConvert<byte>(new ReadDelegate<byte>(DoConvertTo));
        }
        else if (dataType == DataType.S5Time)
        {
            CreateConvert<ushort>(new ReadDelegate<ushort>(DoConvert));
        }
        else if (dataType == DataType.Time)
        {
            CreateConvert<int>(new ReadDelegate<int>(DoConvert));
        }
        else if (dataType == DataType.TimeOfDay)
        {
            CreateConvert<uint>(new ReadDelegate<uint>(DoConvert));
        }
        else
        {
            throw new NotSupportedException();
        }

        // Runs after the read, so the initial value is written to the device and stored in the
        // base class.
        SetValue(startValue);
    }

    public override object GetValue2()
    {
        return base.GetValue2();
    }

    /// <summary>
    /// A value that Convert or a cast cannot turn into the raw type, or a wrong boxed type in the
    /// date and time branches, throws before anything is written and before base.SetValue. A
    /// DataType with no branch here skips the device write but still reaches base.SetValue.
    /// </summary>
    public override void SetValue(object plcValue)
    {
        DataType dataType = GetPlcDeviceType().DataType;
        if (dataType == DataType.Bool)
        {
            byte b = Convert.ToByte(plcValue);
            CreateConvert<byte>(new WriteExtendedDelegate<byte>(DoConvertTo), b);
        }
        else if (dataType == DataType.Byte)
        {
            byte b2 = Convert.ToByte(plcValue);
            CreateConvert<byte>(new WriteDelegate<byte>(DoConvertTo), b2);
        }
        else if (dataType == DataType.Char)
        {
            // Only the first byte that NetworkByteCodec produces for the character is sent.
            byte value = NetworkByteCodec.ToBytes(Convert.ToChar(plcValue))[0];
            CreateConvert<byte>(new WriteDelegate<byte>(DoConvertTo), value);
        }
        else if (dataType == DataType.Double)
        {
            double d = Convert.ToDouble(plcValue);
            CreateConvert<double>(new WriteDelegate<double>(DoConvert), d);
        }
        else if (dataType == DataType.Int)
        {
            short val = Convert.ToInt16(plcValue);
            CreateConvert<short>(new WriteDelegate<short>(DoConvertSigned), val);
        }
        else if (dataType == DataType.DInt)
        {
            int value2 = Convert.ToInt32(plcValue);
            CreateConvert<int>(new WriteDelegate<int>(DoConvert), value2);
        }
        else if (dataType == DataType.LInt)
        {
            long value3 = Convert.ToInt64(plcValue);
            CreateConvert<long>(new WriteDelegate<long>(DoConvertTo), value3);
        }
        else if (dataType == DataType.Real)
        {
            float value4 = Convert.ToSingle(plcValue);
            CreateConvert<float>(new WriteDelegate<float>(DoConvert), value4);
        }
        else if (dataType == DataType.LReal)
        {
            double val2 = Convert.ToDouble(plcValue);
            CreateConvert<double>(new WriteDelegate<double>(DoConvertSigned), val2);
        }
        else if (dataType == DataType.Word)
        {
            ushort value5 = Convert.ToUInt16(plcValue);
            CreateConvert<ushort>(new WriteDelegate<ushort>(DoConvert), value5);
        }
        else if (dataType == DataType.DWord)
        {
            uint value6 = Convert.ToUInt32(plcValue);
            CreateConvert<uint>(new WriteDelegate<uint>(DoConvert), value6);
        }
        else if (dataType == DataType.LWord)
        {
            ulong value7 = Convert.ToUInt64(plcValue);
            CreateConvert<ulong>(new WriteDelegate<ulong>(DoConvertTo), value7);
        }
        else if (dataType == DataType.Date)
        {
            // Date is the day count since PlcDateValue.MinDate, truncated to a whole ushort: a
            // value 10.75 days after MinDate becomes 10.
            ushort val3 = (ushort)((DateTime)plcValue).Subtract(PlcDateValue.MinDate).TotalDays;
            CreateConvert<ushort>(new WriteDelegate<ushort>(DoConvert), val3);
        }
        else if (dataType == DataType.DateTime)
        {
            // The 8-byte form from EncodeDateTime is passed as the whole array, so the element
            // count is 8 rather than 1.
            byte[] rawData = DateTimeValue.EncodeDateTime((DateTime)plcValue);
            CreateConvert<byte>(new WriteDelegate<byte>(DoConvertTo), rawData);
        }
        else if (dataType == DataType.DateTimeLong)
        {
            byte[] rawData2 = DateTime12Codec.ConvertToByteArray((DateTime)plcValue);
            CreateConvert<byte>(new WriteDelegate<byte>(DoConvertTo), rawData2);
        }
        else if (dataType == DataType.S5Time)
        {
            // EncodeS5Time packs the span into a time base plus three BCD digits and throws
            // ArgumentOutOfRangeException when no time base range holds it.
            ushort val4 = S5TimeValue.EncodeS5Time((TimeSpan)plcValue);
            CreateConvert<ushort>(new WriteDelegate<ushort>(DoConvert), val4);
        }
        else if (dataType == DataType.Time)
        {
            // Time is a signed millisecond count with the fraction dropped: 1.5 s becomes 1500.
            int val5 = (int)((TimeSpan)plcValue).TotalMilliseconds;
            CreateConvert<int>(new WriteDelegate<int>(DoConvert), val5);
        }
        else if (dataType == DataType.TimeOfDay)
        {
            // TimeOfDay is sent as unsigned milliseconds: a span of 8 h gives 28,800,000.
            uint val6 = (uint)((TimeSpan)plcValue).TotalMilliseconds;
            CreateConvert<uint>(new WriteDelegate<uint>(DoConvert), val6);
        }

        // Reached only after the device write returns, so a write that throws leaves the stored
        // value unchanged.
        base.SetValue(plcValue);
    }

    /// <summary>
    /// Wraps a scalar in a one-element array, so the writer receives an element count of 1.
    /// </summary>
    private void CreateConvert<T2>(WriteDelegate<T2> writerFunc, T2 value)
    {
        CreateConvert(writerFunc, new T2[1] { value });
    }

    /// <summary>
    /// Builds the address from AccessContext: AddressEncoder maps ItemType to a character, a
    /// BlockNumber of -1 is sent as 0, Number is the offset, and the array length is the element
    /// count.
    /// </summary>
    private void CreateConvert<T2>(WriteDelegate<T2> writerFunc, T2[] rawData)
    {
        AccessContext context = GetPlcDeviceType().AccessContext;
        T2[] array = rawData;
        writerFunc(AddressEncoder.GetItemTypeChar(context.ItemType), context.BlockNumber == -1 ? 0 : context.BlockNumber, context.Number, array.Length, array);
    }

    private void CreateConvert<T2>(WriteExtendedDelegate<T2> writerFunc, T2 value)
    {
        CreateConvert(writerFunc, new T2[1] { value });
    }

    /// <summary>
    /// Same as the plain write path, with context.BitNumber inserted after the offset.
    /// </summary>
    private void CreateConvert<T2>(WriteExtendedDelegate<T2> writerFunc, T2[] rawData)
    {
        AccessContext context = GetPlcDeviceType().AccessContext;
        T2[] array = rawData;
        writerFunc(AddressEncoder.GetItemTypeChar(context.ItemType), context.BlockNumber == -1 ? 0 : context.BlockNumber, context.Number, context.BitNumber, array.Length, array);
    }

    /// <summary>
    /// Allocates a fresh buffer of Count elements on each call and hands it to the reader, using
    /// the same address mapping as the write path.
    /// </summary>
    private void CreateConvert<T2>(ReadDelegate<T2> readerFunc)
    {
        AccessContext context = GetPlcDeviceType().AccessContext;
        T2[] rawData = new T2[Count];
        readerFunc(AddressEncoder.GetItemTypeChar(context.ItemType), context.BlockNumber == -1 ? 0 : context.BlockNumber, context.Number, rawData.Length, rawData);
    }

    /// <summary>
    /// Bit-addressed read; as in the plain read, a BlockNumber of -1 becomes 0.
    /// </summary>
    private void CreateConvert<T2>(ReadExtendedDelegate<T2> readerFunc)
    {
        AccessContext context = GetPlcDeviceType().AccessContext;
        T2[] rawData = new T2[Count];
        readerFunc(AddressEncoder.GetItemTypeChar(context.ItemType), context.BlockNumber == -1 ? 0 : context.BlockNumber, context.Number, context.BitNumber, rawData.Length, rawData);
    }
}
