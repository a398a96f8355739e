using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
namespace WelveTia.Advanced
{
  /// <summary>
  /// This reads GetElementCount() consecutive items from the configured address and returns them as
  /// an array. The first read happens in the constructor, and each ReadValue reads again into the
  /// same buffer.
  /// </summary>
  internal sealed class ArrayReader<TData, TValue> : ReaderBase<TData[], TValue[]>
  {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TData[] data;

    public ArrayReader(PlcType plcType)
      : base(plcType)
    {
      // The buffer is sized once here. Every later read reuses this array, so its length fixes the
      // item count for the life of the reader.
      this.data = new TData[this.GetElementCount()];
      switch (this.GetPlcType().TypeCode)
      {
        // Bits are read into one byte per element. ReadValue turns any nonzero byte into true.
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
        // Type codes without an element reader fail at construction, so ReadValue's default branch
        // is reached only if the type code changes later.
        default:
          throw new NotSupportedException();
      }
    }

    public override TValue[] ReadValue()
    {
      switch (this.GetPlcType().TypeCode)
      {
        case PlcTypeCode.Bool:
          return (TValue[]) (object) this.ReadAndConvert<byte, bool>(new ReadArrayDelegate<byte>(this.GetData), value => value != (byte) 0);
        case PlcTypeCode.Byte:
          return (TValue[]) (object) this.ReadAndCast<byte, byte>(new ReadArrayDelegate<byte>(this.GetData));
        case PlcTypeCode.Char:
          return (TValue[]) (object) this.ReadAndCast<char, char>(new ReadArrayDelegate<char>(this.GetData));
        case PlcTypeCode.Double:
          return (TValue[]) (object) this.ReadAndCast<double, double>(new ReadArrayDelegate<double>(this.GetData));
        case PlcTypeCode.Int:
          return (TValue[]) (object) this.ReadAndCast<short, short>(new ReadArrayDelegate<short>(this.GetData));
        case PlcTypeCode.DInt:
          return (TValue[]) (object) this.ReadAndCast<int, int>(new ReadArrayDelegate<int>(this.GetData));
        case PlcTypeCode.LInt:
          return (TValue[]) (object) this.ReadAndCast<long, long>(new ReadArrayDelegate<long>(this.GetData));
        case PlcTypeCode.Real:
          return (TValue[]) (object) this.ReadAndCast<float, float>(new ReadArrayDelegate<float>(this.GetData));
        case PlcTypeCode.LReal:
          return (TValue[]) (object) this.ReadAndCast<double, double>(new ReadArrayDelegate<double>(this.GetData));
        case PlcTypeCode.Word:
          return (TValue[]) (object) this.ReadAndCast<ushort, ushort>(new ReadArrayDelegate<ushort>(this.GetData));
        case PlcTypeCode.DWord:
          return (TValue[]) (object) this.ReadAndCast<uint, uint>(new ReadArrayDelegate<uint>(this.GetData));
        case PlcTypeCode.LWord:
          return (TValue[]) (object) this.ReadAndCast<ulong, ulong>(new ReadArrayDelegate<ulong>(this.GetData));
        default:
          return (TValue[]) null;
      }
    }

    private TResultData[] ReadAndCast<TRawData, TResultData>(ReadArrayDelegate<TRawData> reader)
    {
      return this.ReadAndConvert<TRawData, TResultData>(reader, value => (TResultData) (object) value);
    }

    private TResultData[] ReadAndConvert<TRawData, TResultData>(
      ReadArrayDelegate<TRawData> reader,
      Func<TRawData, TResultData> converter)
    {
      // The casts through object need TData to be the raw type chosen by the type code, for
      // example short for Int. Otherwise they throw InvalidCastException.
      TRawData[] array = (TRawData[]) (object) this.data;
      reader(array);
      this.data = (TData[]) (object) array;
      return Array.ConvertAll<TRawData, TResultData>(array, item => converter(item));
    }

    private void ReadOperand<TRawData>(ReadOperandDelegate<TRawData> reader)
    {
      PlcAddress address = this.GetPlcType().Address;
      TRawData[] array = (TRawData[]) (object) this.data;
      // An operand number of -1 is passed as 0, so areas without a block number still give the
      // callee a non-negative value.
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

    private delegate int ReadBitDelegate<TItem>(char operand, int operandNumber, int byteNumber, int bitNumber, int length, TItem[] data);

    private delegate int ReadOperandDelegate<TItem>(char operand, int operandNumber, int byteNumber, int length, TItem[] data);
  }
}
