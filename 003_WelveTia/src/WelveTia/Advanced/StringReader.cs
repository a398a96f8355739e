using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
namespace WelveTia.Advanced
{
  /// <summary>
  /// This reads one string of GetPlcType().Length from the configured address. Like the other
  /// readers, it reads once in the constructor and again on each ReadValue.
  /// </summary>
  internal sealed class StringReader<TData, TValue> : ReaderBase<TData, TValue>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TData data;

    public StringReader(PlcType plcType)
      : base(plcType)
    {
      this.data = default (TData);
      if (this.GetPlcType().TypeCode == PlcTypeCode.String)
      {
        this.ReadOperand<string>(new ReadStringDelegate<string>(String));
        return;
      }
      // Any type code other than String is rejected at construction.
      throw new NotSupportedException();
    }

    public override TValue ReadValue()
    {
      if (this.GetPlcType().TypeCode != PlcTypeCode.String)
        return default (TValue);
      TValue data = (TValue) (object) this.ReadAndCast<string, string>(new ReadRefDelegate<string>(this.GetData));
      // A null read result is turned into an empty string, so callers never get null for the
      // String type code.
      if ((object) data == null)
        data = (TValue) (object) string.Empty;
      return data;
    }

    private TResultData ReadAndCast<TRawData, TResultData>(ReadRefDelegate<TRawData> reader)
    {
      return this.ReadAndConvert<TRawData, TResultData>(reader, value => (TResultData) (object) value);
    }

    private TResultData ReadAndConvert<TRawData, TResultData>(
      ReadRefDelegate<TRawData> reader,
      Func<TRawData, TResultData> converter)
    {
      // The current string is passed by ref, and whatever the reader leaves in it is stored back
      // as the new buffered value.
      TRawData value = (TRawData) (object) this.data;
      reader(ref value);
      this.data = (TData) (object) value;
      return converter(value);
    }

    private void ReadOperand<TRawData>(ReadStringDelegate<TRawData> reader)
    {
      PlcAddress address = this.GetPlcType().Address;
      TRawData value = (TRawData) (object) this.data;
      // The length comes from the type definition, not from a buffer, because a string has no
      // preallocated array.
      reader(PlcOperandTypes.GetChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, this.GetPlcType().Length, ref value);
      this.data = (TData) (object) value;
    }

    private delegate int ReadRefDelegate<TItem>(ref TItem data);

    private delegate int ReadStringDelegate<TRawData>(
      char operand,
      int operandNumber,
      int byteNumber,
      int length,
      ref TRawData data);
  }
}
