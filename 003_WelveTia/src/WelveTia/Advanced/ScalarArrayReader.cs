using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
namespace WelveTia.Advanced
{
  /// <summary>
  /// This uses the same read path as ArrayReader but returns one value built from the buffer,
  /// mostly from element 0. The date and time codes use the whole buffer or reinterpret element 0.
  /// </summary>
  internal sealed class ScalarArrayReader<TData, TValue> : ReaderBase<TData[], TValue>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TData[] data;

    public ScalarArrayReader(PlcType plcType)
      : base(plcType)
    {
      this.data = new TData[this.GetElementCount()];
      switch (this.GetPlcType().TypeCode)
      {
        case PlcTypeCode.Bool:
          this.ReadBits<byte>(new ReadBitDelegate<byte>(Bit));
          break;
        case PlcTypeCode.Byte:
          this.ReadOperand<byte>(new ReadOperandDelegate<byte>(Byte));
          break;
        case PlcTypeCode.Char:
          this.ReadOperand<char>(new ReadOperandDelegate<char>(Byte));
          break;
        case PlcTypeCode.Double:
          this.ReadOperand<double>(new ReadOperandDelegate<double>(Real));
          break;
        case PlcTypeCode.Int:
          this.ReadOperand<short>(new ReadOperandDelegate<short>(Int16));
          break;
        case PlcTypeCode.DInt:
          this.ReadOperand<int>(new ReadOperandDelegate<int>(DWord));
          break;
        case PlcTypeCode.LInt:
          this.ReadOperand<long>(new ReadOperandDelegate<long>(Int64));
          break;
        case PlcTypeCode.Real:
          this.ReadOperand<float>(new ReadOperandDelegate<float>(Real));
          break;
        case PlcTypeCode.LReal:
          this.ReadOperand<double>(new ReadOperandDelegate<double>(LReal));
          break;
        case PlcTypeCode.Word:
          this.ReadOperand<ushort>(new ReadOperandDelegate<ushort>(Word));
          break;
        case PlcTypeCode.DWord:
          this.ReadOperand<uint>(new ReadOperandDelegate<uint>(DWord));
          break;
        case PlcTypeCode.LWord:
          this.ReadOperand<ulong>(new ReadOperandDelegate<ulong>(UInt64));
          break;
        case PlcTypeCode.Date:
          this.ReadOperand<ushort>(new ReadOperandDelegate<ushort>(Word));
          break;
        case PlcTypeCode.DateTime:
          // The raw bytes are read into the buffer and then decoded as a whole by
          // PlcDateTime.GetDateTime in ReadValue.
          this.ReadOperand<byte>(new ReadOperandDelegate<byte>(Byte));
          break;
        case PlcTypeCode.DateTimeLong:
          this.ReadOperand<byte>(new ReadOperandDelegate<byte>(Byte));
          break;
        case PlcTypeCode.S5Time:
          this.ReadOperand<ushort>(new ReadOperandDelegate<ushort>(Word));
          break;
        case PlcTypeCode.Time:
          this.ReadOperand<int>(new ReadOperandDelegate<int>(DWord));
          break;
        case PlcTypeCode.TimeOfDay:
          this.ReadOperand<uint>(new ReadOperandDelegate<uint>(DWord));
          break;
        default:
          throw new NotSupportedException();
      }
    }

    public override TValue ReadValue()
    {
      switch (this.GetPlcType().TypeCode)
      {
        case PlcTypeCode.Bool:
          return (TValue) (object) this.ReadAndConvert<byte, bool>(new ReadArrayDelegate<byte>(this.GetData), values => values[0] != (byte) 0);
        case PlcTypeCode.Byte:
          return (TValue) (object) this.ReadAndConvert<byte, byte>(new ReadArrayDelegate<byte>(this.GetData), values => values[0]);
        case PlcTypeCode.Char:
          return (TValue) (object) this.ReadAndConvert<char, char>(new ReadArrayDelegate<char>(this.GetData), values => values[0]);
        case PlcTypeCode.Double:
          return (TValue) (object) this.ReadAndConvert<double, double>(new ReadArrayDelegate<double>(this.GetData), values => values[0]);
        case PlcTypeCode.Int:
          return (TValue) (object) this.ReadAndConvert<short, short>(new ReadArrayDelegate<short>(this.GetData), values => values[0]);
        case PlcTypeCode.DInt:
          return (TValue) (object) this.ReadAndConvert<int, int>(new ReadArrayDelegate<int>(this.GetData), values => values[0]);
        case PlcTypeCode.LInt:
          return (TValue) (object) this.ReadAndConvert<long, long>(new ReadArrayDelegate<long>(this.GetData), values => values[0]);
        case PlcTypeCode.Real:
          return (TValue) (object) this.ReadAndConvert<float, float>(new ReadArrayDelegate<float>(this.GetData), values => values[0]);
        case PlcTypeCode.LReal:
          return (TValue) (object) this.ReadAndConvert<double, double>(new ReadArrayDelegate<double>(this.GetData), values => values[0]);
        case PlcTypeCode.Word:
          return (TValue) (object) this.ReadAndConvert<ushort, ushort>(new ReadArrayDelegate<ushort>(this.GetData), values => values[0]);
        case PlcTypeCode.DWord:
          return (TValue) (object) this.ReadAndConvert<uint, uint>(new ReadArrayDelegate<uint>(this.GetData), values => values[0]);
        case PlcTypeCode.LWord:
          return (TValue) (object) this.ReadAndConvert<ulong, ulong>(new ReadArrayDelegate<ulong>(this.GetData), values => values[0]);
        case PlcTypeCode.Date:
          // The raw word is a day count from PlcDate.MinValue. A value of 10 gives
          // PlcDate.MinValue plus 10 days.
          return (TValue) (object) this.ReadAndConvert<ushort, DateTime>(new ReadArrayDelegate<ushort>(this.GetData), values => PlcDate.MinValue.AddDays((double) values[0]));
        case PlcTypeCode.DateTime:
          return (TValue) (object) this.ReadAndConvert<byte, DateTime>(new ReadArrayDelegate<byte>(this.GetData), values => PlcDateTime.GetDateTime(values));
        case PlcTypeCode.DateTimeLong:
          return (TValue) (object) this.ReadAndConvert<byte, DateTime>(new ReadArrayDelegate<byte>(this.GetData), values => PlcDateTimeLong.GetDateTime(values));
        case PlcTypeCode.S5Time:
          return (TValue) (object) this.ReadAndConvert<ushort, TimeSpan>(new ReadArrayDelegate<ushort>(this.GetData), values => PlcS5Time.DecodeS5Time(values[0]));
        case PlcTypeCode.Time:
          // The duration is a signed count of milliseconds, so -1500 gives -1.5 s.
          return (TValue) (object) this.ReadAndConvert<int, TimeSpan>(new ReadArrayDelegate<int>(this.GetData), values => TimeSpan.FromMilliseconds((double) values[0]));
        case PlcTypeCode.TimeOfDay:
          // The value is milliseconds since midnight. 3600000 gives 01:00:00.
          return (TValue) (object) this.ReadAndConvert<uint, TimeSpan>(new ReadArrayDelegate<uint>(this.GetData), values => TimeSpan.FromMilliseconds((double) values[0]));
        default:
          // Unknown type codes give default(TValue) instead of throwing, since the constructor
          // already rejected them.
          return default (TValue);
      }
    }

    /// <summary>
    /// The whole buffer goes to the converter, so multi-byte decoders see every element read.
    /// </summary>
    private TResultData ReadAndConvert<TRawData, TResultData>(
      ReadArrayDelegate<TRawData> reader,
      Func<TRawData[], TResultData> converter)
    {
      TRawData[] array = (TRawData[]) (object) this.data;
      reader(array);
      this.data = (TData[]) (object) array;
      return converter(array);
    }

    private void ReadOperand<TRawData>(ReadOperandDelegate<TRawData> reader)
    {
      PlcAddress address = this.GetPlcType().Address;
      TRawData[] array = (TRawData[]) (object) this.data;
      reader(PlcOperandTypes.GetChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, array.Length, array);
      this.data = (TData[]) (object) array;
    }

    private void ReadBits<TRawData>(ReadBitDelegate<TRawData> reader)
    {
      PlcAddress address = this.GetPlcType().Address;
      TRawData[] array = (TRawData[]) (object) this.data;
      reader(PlcOperandTypes.GetChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, address.BitNumber, array.Length, array);
      this.data = (TData[]) (object) array;
    }

    private delegate int ReadArrayDelegate<TItem>(TItem[] data);

    private delegate int ReadBitDelegate<TRawData>(
      char operand,
      int operandNumber,
      int byteNumber,
      int bitNumber,
      int length,
      TRawData[] data);

    private delegate int ReadOperandDelegate<TItem>(char operand, int operandNumber, int byteNumber, int length, TItem[] data);
  }
}
