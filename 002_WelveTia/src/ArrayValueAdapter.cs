/*
 * Holds a typed array of values for one address and fills it from a block reader chosen by the
 * address's data type. The constructor sizes the buffer from GetCount() and reads it once, while
 * GetValue reads again and converts the result into T1. Both paths share _objectData,
 * reinterpreting it as the reader's raw element type and storing the reference back after each
 * call. Types outside the handled list stop construction with NotSupportedException.
 */
using System;

/// <summary>
/// An array type tag.
/// </summary>
/// <typeparam name="T0">The data type of the array elements.</typeparam>
/// <typeparam name="T1">The data type of the array data object.</typeparam>
internal sealed class ArrayValueAdapter<T0, T1> : ValueProvider<T0[], T1>
{
    #region " Methods... "

    #region "   Protected... (Read Write Operations)"

    /// <summary>
    /// Buffer shared by the constructor and GetValue; its length is fixed at GetCount() and its
    /// runtime element type must suit every raw type used for the address's data type.
    /// </summary>
    private T0[] _objectData;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="instance"><see cref="Address2"/> object.</param>
    public ArrayValueAdapter(Address2 instance) : base(instance)
    {
        // With a count of zero the buffer is empty, so the later x[0] conversions in GetValue
        // throw IndexOutOfRangeException.
        _objectData = new T0[GetCount()];

        // The data type alone picks the raw element type and reader; the first matching branch
        // returns, so each type gets exactly one initial read.
        var ValueType = GetAddress().GetValueType();

        if (ValueType == DataType.Bool)
        {
            ReadWriteBit<byte>(ReadValues);
            return;
        }
        if (ValueType == DataType.Byte)
        {
            ReadWriteInteger<byte>(ReadValues);
            return;
        }
        if (ValueType == DataType.Char)
        {
            ReadWriteInteger<char>(ReadValues);
            return;
        }
        if (ValueType == DataType.Double)
        {
            ReadWriteInteger<double>(ReadFloatingValues);
            return;
        }
        if (ValueType == DataType.Int)
        {
            ReadWriteInteger<short>(ReadWordValues);
            return;
        }
        if (ValueType == DataType.DInt)
        {
            ReadWriteInteger<int>(ReadDWordValues);
            return;
        }
        if (ValueType == DataType.LInt)
        {
            ReadWriteInteger<long>(ReadValues);
            return;
        }
        if (ValueType == DataType.Real)
        {
            ReadWriteInteger<float>(ReadFloatingValues);
            return;
        }
        if (ValueType == DataType.LReal)
        {
            ReadWriteInteger<double>(ReadLRealValues);
            return;
        }
        if (ValueType == DataType.Word)
        {
            ReadWriteInteger<ushort>(ReadUnsignedValues);
            return;
        }
        if (ValueType == DataType.DWord)
        {
            ReadWriteInteger<uint>(ReadDWordValues);
            return;
        }
        if (ValueType == DataType.LWord)
        {
            ReadWriteInteger<ulong>(ReadValues);
            return;
        }
        if (ValueType == DataType.Date)
        {
            ReadWriteInteger<ushort>(ReadUnsignedValues);
            return;
        }
        if (ValueType == DataType.DateTime)
        {
            ReadWriteInteger<byte>(ReadValues);
            return;
        }
        if (ValueType == DataType.DateTimeLong)
        {
            ReadWriteInteger<byte>(ReadValues);
            return;
        }
        if (ValueType == DataType.S5Time)
        {
            ReadWriteInteger<ushort>(ReadUnsignedValues);
            return;
        }
        if (ValueType == DataType.Time)
        {
            ReadWriteInteger<int>(ReadDWordValues);
            return;
        }
        if (ValueType == DataType.TimeOfDay)
        {
            ReadWriteInteger<uint>(ReadDWordValues);
            return;
        }
        // Reached only when the data type matches none of the branches above, so no instance
        // exists for an unhandled type.
        throw new NotSupportedException();
    }
    #endregion

    #region "   Public... (TagObject Method)"
    /// <summary>
    /// Reads data and returns it.
    /// </summary>
    /// <returns></returns>
    public override T1 GetValue()
    {
        // Most branches convert only the first raw element, x[0]; Date and S5Time decode that
        // element, while DateTime and DateTimeLong pass the whole byte array to their decoders.
        var ValueType = GetAddress().GetValueType();

        if (ValueType == DataType.Bool)
            return (T1)(object)ReadValue<byte, bool>(ReadUnsignedValues, x => x[0] != 0);

        if (ValueType == DataType.Byte)
            return (T1)(object)ReadValue<byte, byte>(ReadUnsignedValues, x => x[0]);

        if (ValueType == DataType.Char)
            return (T1)(object)ReadValue<char, char>(ReadValues, x => x[0]);

        if (ValueType == DataType.Double)
            return (T1)(object)ReadValue<double, double>(ReadValues, x => x[0]);

        if (ValueType == DataType.Int)
            return (T1)(object)ReadValue<short, short>(ReadValues, x => x[0]);

        if (ValueType == DataType.DInt)
            return (T1)(object)ReadValue<int, int>(GetData, x => x[0]);

        if (ValueType == DataType.LInt)
            return (T1)(object)ReadValue<long, long>(ReadValues, x => x[0]);

        if (ValueType == DataType.Real)
            return (T1)(object)ReadValue<float, float>(ReadValues, x => x[0]);

        if (ValueType == DataType.LReal)
            return (T1)(object)ReadValue<double, double>(ReadValues, x => x[0]);

        if (ValueType == DataType.Word)
            return (T1)(object)ReadValue<ushort, ushort>(ReadValues, x => x[0]);

        if (ValueType == DataType.DWord)
            return (T1)(object)ReadValue<uint, uint>(ReadValues, x => x[0]);

        if (ValueType == DataType.LWord)
            return (T1)(object)ReadValue<ulong, ulong>(ReadValues, x => x[0]);

        // The raw value is a day count added to MinDate, so a raw value of 3 gives the date three
        // days after MinDate.
        if (ValueType == DataType.Date)
            return (T1)(object)ReadValue<ushort, DateTime>(ReadValues, x => PlcDateValue.MinDate.AddDays((double)x[0]));

        if (ValueType == DataType.DateTime)
            return (T1)(object)ReadValue<byte, DateTime>(ReadUnsignedValues, x => DateTimeValue.DecodeDateTime(x));

        if (ValueType == DataType.DateTimeLong)
            return (T1)(object)ReadValue<byte, DateTime>(ReadUnsignedValues, x => DateTime12Codec.Decode(x));

        if (ValueType == DataType.S5Time)
            return (T1)(object)ReadValue<ushort, TimeSpan>(ReadValues, x => S5TimeValue.DecodeS5Time(x[0]));

        // The raw value is a signed millisecond count, so a negative value gives a negative
        // duration.
        if (ValueType == DataType.Time)
            return (T1)(object)ReadValue<int, TimeSpan>(GetData, x => TimeSpan.FromMilliseconds((double)x[0]));

        // Raw 1500 becomes a TimeSpan of 1.5 seconds; the unsigned value is widened to double
        // before conversion.
        if (ValueType == DataType.TimeOfDay)
            return (T1)(object)ReadValue<uint, TimeSpan>(ReadValues, x => TimeSpan.FromMilliseconds((double)x[0]));

        // Unhandled types give default(T1) here instead of throwing, unlike the constructor.
        return default(T1);
    }

    #region "     Protected..."

    /// <summary>
    /// Reader over the whole buffer; its int result is not read by ReadValue.
    /// </summary>
    private delegate int ArrayReader<T2>(T2[] data);

    /// <summary>
    /// Block reader that also takes a bit number; the char is the encoded operand area and count is
    /// the element count.
    /// </summary>
    private delegate int BlockReaderExtended<T2>(char type, int dataBlock, int offset, int bit, int count, T2[] data);

    private delegate int BlockReader<T2>(char type, int dataBlock, int offset, int count, T2[] data);

    /// <summary>
    /// The (T1)(object) casts in GetValue unbox this result, so T1 must be exactly TResultData or
    /// an InvalidCastException follows.
    /// </summary>
    private TResultData ReadValue<TRawData, TResultData>(ArrayReader<TRawData> getMethod, Func<TRawData[], TResultData> convertMethod)
    {
        //--------------------------
        // GetMethod
        //--------------------------
        var u8data = (TRawData[])(Array)_objectData;
        // The cast through Array is checked at run time and throws InvalidCastException if the
        // buffer's element type is not compatible with TRawData.
        getMethod(u8data);
        // The buffer is stored back so that later reads use the same array the reader just filled.
        _objectData = (T0[])(Array)u8data;

        //--------------------------
        // Execute Delegate
        //--------------------------
        return convertMethod(u8data);
    }

    /// <summary>
    /// Reads block data internal method.
    /// </summary>
    /// <typeparam name="TRawData"></typeparam>
    /// <param name="getMethod"></param>
    private void ReadWriteInteger<TRawData>(BlockReader<TRawData> getMethod)
    {
        //--------------------------
        // GetMethod
        //--------------------------
        AccessContext context = GetAddress().GetAccessContext();
        var u8data = (TRawData[])(Array)_objectData;
        // The operand area is encoded to a char, and a data block number of -1 is sent as 0, so an
        // address with no data block reads block 0; the length passed is the full buffer length.
        getMethod(AddressEncoder.EncodeType(context.GetOperandType()),
            context.GetDataBlockNumber() == -1 ? 0 : context.GetDataBlockNumber(),
            context.GetOffset(),
            u8data.Length,
            u8data
            );
        // Storing the buffer back keeps _objectData pointing at the data the reader wrote.
        _objectData = (T0[])(Array)u8data;
    }

    private void ReadWriteBit<TRawData>(BlockReaderExtended<TRawData> getMethod)
    {
        //--------------------------
        // GetMethod
        //--------------------------
        AccessContext context = GetAddress().GetAccessContext();
        var u8data = (TRawData[])(Array)_objectData;
        // Same call as ReadWriteInteger plus the address's bit number, placed between offset and
        // count.
        getMethod(AddressEncoder.EncodeType(context.GetOperandType()),
            context.GetDataBlockNumber() == -1 ? 0 : context.GetDataBlockNumber(),
            context.GetOffset(),
            context.GetBitNumber(),
            u8data.Length,
            u8data
            );
        // Storing the buffer back keeps the read bit data available to GetValue.
        _objectData = (T0[])(Array)u8data;
    }
    #endregion
    #endregion
    #endregion
}
