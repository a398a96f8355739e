using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using WelveTia.Advanced;

/// <summary>
/// Provides access to a PLC array value whose elements are read from and written to the device.
/// This class cannot be inherited.
/// </summary>
internal sealed class PlcArrayAccessor<TElement, TInitial> : TypedPlcValue<TElement[], TInitial>
{
    /// <summary>
    /// The constructor reads the array from the device according to its type code, then writes the
    /// initial value back, so the device always ends up holding the initial value. Any type code
    /// not listed throws NotSupportedException before anything is written.
    /// </summary>
    public PlcArrayAccessor(PlcType type, TInitial initialValue)
        : base(type, initialValue)
    {
        switch (this.DataType().TypeCode)
        {
            // Bool arrays go through the bit callbacks, which also pass the bit number of the
            // address; all other types are addressed by byte only.
            case PlcTypeCode.Bool: this.ReadBits(new BitReadCallback<byte>(Bit)); break;
            case PlcTypeCode.Byte: this.ReadValues(new ArrayReadCallback<byte>(Byte)); break;
            case PlcTypeCode.Char: this.ReadValues(new ArrayReadCallback<char>(Byte)); break;
            case PlcTypeCode.Double: this.ReadValues(new ArrayReadCallback<double>(Real)); break;
            case PlcTypeCode.Int: this.ReadValues(new ArrayReadCallback<short>(Int16)); break;
            case PlcTypeCode.DInt: this.ReadValues(new ArrayReadCallback<int>(Int32)); break;
            case PlcTypeCode.LInt: this.ReadValues(new ArrayReadCallback<long>(Int64)); break;
            case PlcTypeCode.Real: this.ReadValues(new ArrayReadCallback<float>(Real)); break;
            case PlcTypeCode.LReal: this.ReadValues(new ArrayReadCallback<double>(LReal)); break;
            case PlcTypeCode.Word: this.ReadValues(new ArrayReadCallback<ushort>(Word)); break;
            case PlcTypeCode.DWord: this.ReadValues(new ArrayReadCallback<uint>(DWord)); break;
            case PlcTypeCode.LWord: this.ReadValues(new ArrayReadCallback<ulong>(UInt64)); break;
            case PlcTypeCode.Date: this.ReadValues(new ArrayReadCallback<ushort>(Word)); break;
            // DateTime and DateTimeLong are read as raw byte sequences rather than as a single
            // numeric element.
            case PlcTypeCode.DateTime: this.ReadValues(new ArrayReadCallback<byte>(Byte)); break;
            case PlcTypeCode.DateTimeLong: this.ReadValues(new ArrayReadCallback<byte>(Byte)); break;
            case PlcTypeCode.S5Time: this.ReadValues(new ArrayReadCallback<ushort>(Word)); break;
            case PlcTypeCode.Time: this.ReadValues(new ArrayReadCallback<int>(DWord)); break;
            case PlcTypeCode.TimeOfDay: this.ReadValues(new ArrayReadCallback<uint>(DWord)); break;
            default: throw new NotSupportedException();
        }

        // This writes the initial value to the device, so construction always ends with a write.
        this.SetValue(initialValue);
    }

    public override object GetValue()
    {
        return base.GetValue();
    }

    public override void SetValue(object value)
    {
        TimeSpan span;

        // A type code that is not listed falls through without writing and still reaches
        // base.SetValue.
        switch (this.DataType().TypeCode)
        {
            case PlcTypeCode.Bool:
                this.WriteBit(new BitWriteCallback<byte>(Bit), Convert.ToByte(value));
                break;
            case PlcTypeCode.Byte:
                this.WriteValue(new ArrayWriteCallback<byte>(Byte), Convert.ToByte(value));
                break;
            case PlcTypeCode.Char:
                // Only the first byte produced by PlcBytes.WriteChar is written, so a char that
                // converts to more than one byte loses the rest.
                byte charByte = PlcBytes.WriteChar(Convert.ToChar(value))[0];
                this.WriteValue(new ArrayWriteCallback<byte>(Byte), charByte);
                break;
            case PlcTypeCode.Double:
                this.WriteValue(new ArrayWriteCallback<double>(Real), Convert.ToDouble(value));
                break;
            case PlcTypeCode.Int:
                this.WriteValue(new ArrayWriteCallback<short>(Int16), Convert.ToInt16(value));
                break;
            case PlcTypeCode.DInt:
                this.WriteValue(new ArrayWriteCallback<int>(DWord), Convert.ToInt32(value));
                break;
            case PlcTypeCode.LInt:
                this.WriteValue(new ArrayWriteCallback<long>(Int64), Convert.ToInt64(value));
                break;
            case PlcTypeCode.Real:
                this.WriteValue(new ArrayWriteCallback<float>(Real), Convert.ToSingle(value));
                break;
            case PlcTypeCode.LReal:
                this.WriteValue(new ArrayWriteCallback<double>(LReal), Convert.ToDouble(value));
                break;
            case PlcTypeCode.Word:
                this.WriteValue(new ArrayWriteCallback<ushort>(Word), Convert.ToUInt16(value));
                break;
            case PlcTypeCode.DWord:
                this.WriteValue(new ArrayWriteCallback<uint>(DWord), Convert.ToUInt32(value));
                break;
            case PlcTypeCode.LWord:
                this.WriteValue(new ArrayWriteCallback<ulong>(UInt64), Convert.ToUInt64(value));
                break;
            case PlcTypeCode.Date:
                // A Date is stored as the whole number of days since PlcDate.MinValue; the cast to
                // ushort drops the fractional part of the day. For example, 10.75 days becomes 10.
                span = ((DateTime)value).Subtract(PlcDate.MinValue);
                this.WriteValue(new ArrayWriteCallback<ushort>(Word), (ushort)span.TotalDays);
                break;
            case PlcTypeCode.DateTime:
                // DateTime and DateTimeLong are written as the full byte sequence from GetBytes,
                // not as a one-element array.
                this.WriteValues(new ArrayWriteCallback<byte>(Byte), PlcDateTime.GetBytes((DateTime)value));
                break;
            case PlcTypeCode.DateTimeLong:
                this.WriteValues(new ArrayWriteCallback<byte>(Byte), PlcDateTimeLong.GetBytes((DateTime)value));
                break;
            case PlcTypeCode.S5Time:
                this.WriteValue(new ArrayWriteCallback<ushort>(Word), PlcS5Time.EncodeS5Time((TimeSpan)value));
                break;
            case PlcTypeCode.Time:
                span = (TimeSpan)value;
                // Time is written as signed milliseconds and TimeOfDay as unsigned milliseconds;
                // fractions of a millisecond are truncated by the cast.
                this.WriteValue(new ArrayWriteCallback<int>(DWord), (int)span.TotalMilliseconds);
                break;
            case PlcTypeCode.TimeOfDay:
                span = (TimeSpan)value;
                this.WriteValue(new ArrayWriteCallback<uint>(DWord), (uint)span.TotalMilliseconds);
                break;
        }

        // The cached value is updated only after the device write returns, so an exception thrown
        // by a conversion or a callback leaves the cached value unchanged.
        base.SetValue(value);
    }

    private void WriteValue<TRawData>(ArrayWriteCallback<TRawData> callback, TRawData value)
    {
        this.WriteValues(callback, new TRawData[] { value });
    }

    private void WriteValues<TRawData>(ArrayWriteCallback<TRawData> callback, TRawData[] values)
    {
        PlcAddress address = this.DataType().Address;

        // An operand number of -1 is sent to the device as 0. The length passed is the element
        // count of the array.
        callback.Invoke(
            PlcOperandTypes.GetChar(address.OperandType),
            address.OperandNumber == -1 ? 0 : address.OperandNumber,
            address.ByteNumber,
            values.Length,
            values);
    }

    private void WriteBit<TRawData>(BitWriteCallback<TRawData> callback, TRawData value)
    {
        this.WriteBits(callback, new TRawData[] { value });
    }

    private void WriteBits<TRawData>(BitWriteCallback<TRawData> callback, TRawData[] values)
    {
        PlcAddress address = this.DataType().Address;

        callback.Invoke(
            PlcOperandTypes.GetChar(address.OperandType),
            address.OperandNumber == -1 ? 0 : address.OperandNumber,
            address.ByteNumber,
            address.BitNumber,
            values.Length,
            values);
    }

    private void ReadValues<TRawData>(ArrayReadCallback<TRawData> callback)
    {
        PlcAddress address = this.DataType().Address;
        // The buffer is sized from GetSize(). The callback's return value is ignored, so status
        // codes from the read are discarded.
        TRawData[] values = new TRawData[this.GetSize()];

        callback.Invoke(
            PlcOperandTypes.GetChar(address.OperandType),
            address.OperandNumber == -1 ? 0 : address.OperandNumber,
            address.ByteNumber,
            values.Length,
            values);
    }

    private void ReadBits<TRawData>(BitReadCallback<TRawData> callback)
    {
        PlcAddress address = this.DataType().Address;
        TRawData[] values = new TRawData[this.GetSize()];

        callback.Invoke(
            PlcOperandTypes.GetChar(address.OperandType),
            address.OperandNumber == -1 ? 0 : address.OperandNumber,
            address.ByteNumber,
            address.BitNumber,
            values.Length,
            values);
    }

    private delegate int BitWriteCallback<TRawData>(char operand, int operandNumber, int byteNumber, int bitNumber, int length, TRawData[] values);

    private delegate int ArrayWriteCallback<TRawData>(char operand, int operandNumber, int byteNumber, int length, TRawData[] values);

    private delegate int BitReadCallback<TRawData>(char operand, int operandNumber, int byteNumber, int bitNumber, int length, TRawData[] values);

    private delegate int ArrayReadCallback<TRawData>(char operand, int operandNumber, int byteNumber, int length, TRawData[] values);
}
