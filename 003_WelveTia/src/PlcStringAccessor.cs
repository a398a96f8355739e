using System;
using WelveTia.Advanced;

/// <summary>
/// Provides access to a PLC string value that is read from and written to the device.
/// This class cannot be inherited.
/// </summary>
internal sealed class PlcStringAccessor<TValue, TInitial> : TypedPlcValue<TValue, TInitial>
{
    public PlcStringAccessor(PlcType type, TInitial initialValue)
        : base(type, initialValue)
    {
        // Only the String type code is accepted; any other type code throws before the initial
        // value is written.
        if (this.DataType().TypeCode == PlcTypeCode.String)
        {
            this.ReadString(new StringReadCallback<string>(String));
        }
        else
        {
            throw new NotSupportedException();
        }

        // As with arrays, the initial value is written to the device straight after the read.
        this.SetValue(initialValue);
    }

    public override object GetValue()
    {
        return base.GetValue();
    }

    public override void SetValue(object value)
    {
        if (this.DataType().TypeCode == PlcTypeCode.String)
        {
            this.WriteString(new StringWriteCallback<string>(String), (string)value);
        }

        base.SetValue(value);
    }

    private void WriteString<TRawData>(StringWriteCallback<TRawData> callback, TRawData value)
    {
        PlcAddress address = this.DataType().Address;

        callback.Invoke(
            PlcOperandTypes.GetChar(address.OperandType),
            address.OperandNumber == -1 ? 0 : address.OperandNumber,
            address.ByteNumber,
            value);
    }

    private void ReadString<TRawData>(StringReadCallback<TRawData> callback)
    {
        PlcAddress address = this.DataType().Address;
        // The read passes the value in by value, so the callback has no way to hand back the
        // string it reads.
        TRawData value = default(TRawData);

        callback.Invoke(
            PlcOperandTypes.GetChar(address.OperandType),
            address.OperandNumber == -1 ? 0 : address.OperandNumber,
            address.ByteNumber,
            value);
    }

    /// <summary>
    /// Both string delegates return an int that the callers discard.
    /// </summary>
    private delegate int StringWriteCallback<TRawData>(char operand, int operandNumber, int byteNumber, TRawData value);

    private delegate int StringReadCallback<TRawData>(char operand, int operandNumber, int byteNumber, TRawData value);
}
