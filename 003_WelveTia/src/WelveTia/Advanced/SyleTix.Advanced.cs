using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
namespace WelveTia.Advanced
{
  internal abstract class ReaderBase<TData, TValue> : PlcReader
  {
    public override object GetValue()
    {
      return (object)this.ReadValue();
    }

    public abstract TValue ReadValue();

    protected ReaderBase(PlcType plcType)
      : base(plcType)
    {
    }
  }

  internal sealed class Packet
  {
    private readonly byte[] payload;

    private readonly short index;

    private readonly MachineId.IdSourceKind kind;

    public Packet(byte[] payload, short index, MachineId.IdSourceKind kind)
    {
      this.payload = payload;
      this.index = index;
      this.kind = kind;
    }

    public byte[] GetPayload() => this.payload;

    public short GetIndex() => this.index;

    public MachineId.IdSourceKind GetKind() => this.kind;

    public static Packet Parse(byte[] data)
    {
      // The last 32 bytes are a trailer and everything before it is payload, so data must hold at
      // least 32 bytes. Example: 40 bytes give an 8-byte payload and a trailer starting at offset
      // 8.
      int payloadLength = data.Length - 32;
      byte[] sourceArray = new byte[payloadLength];
      byte[] destinationArray = new byte[32];
      Array.Copy((Array) data, (Array) sourceArray, payloadLength);
      Array.Copy((Array) data, payloadLength, (Array) destinationArray, 0, 32);
      // The first two trailer bytes are the kind, big-endian. Bytes 0x00 0x03 give 3. Trailer
      // bytes 4 to 31 are not read here.
      short sentType = (short) ((int) destinationArray[0] << 8 | (int) destinationArray[1]);
      short messageId = (short) ((int) destinationArray[2] << 8 | (int) destinationArray[3]);
      // Only the kind is checked. An undefined value throws before any Packet is built, so a
      // Packet never holds a kind outside the enum. The index is taken as read.
      if (!Enum.IsDefined(typeof (MachineId.IdSourceKind), (object) sentType))
        throw new NotSupportedException(string.Format(StringResolver.GetString(1596900775), (object) sentType));
      return new Packet(sourceArray, messageId, (MachineId.IdSourceKind) sentType);
    }

    /// <summary>
    /// This mirrors Parse: the payload is followed by a 32-byte trailer holding the kind, the
    /// index, and 28 filler bytes. Parse of the result gives back the same payload, index and kind.
    /// </summary>
    public byte[] Serialize()
    {
      byte[] payload = this.GetPayload();
      short index = this.GetIndex();
      short kind = (short) this.GetKind();
      byte[] array = new byte[32];
      // The widening through uint keeps the two's-complement bits of a negative short, so bytes 0
      // and 1 still hold its high and low byte. -1 gives 0xFF 0xFF.
      array[0] = (byte) ((uint) kind >> 8);
      array[1] = (byte) kind;
      array[2] = (byte) ((uint) index >> 8);
      array[3] = (byte) index;
      // The filler repeats the payload from the start of the trailer's offset, each byte XORed
      // with 0x55. For a 3-byte payload, position 4 uses payload[1] because 4 % 3 is 1.
      for (int position = 4; position < array.Length; ++position)
        array[position] = (byte) ((uint) payload[position % payload.Length] ^ 85U);
      byte[] destinationArray = new byte[payload.Length + array.Length];
      Array.Copy((Array) payload, (Array) destinationArray, payload.Length);
      Array.Copy((Array) array, 0, (Array) destinationArray, payload.Length, array.Length);
      return destinationArray;
    }
  }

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

  internal static class ObjectExtensions
  {
    [DebuggerStepThrough]
    public static string ToStringCurrent(this object value)
    {
      switch (value)
      {
        case null:
          return string.Empty;
        default:
          return Convert.ToString(value, (IFormatProvider) CultureInfo.CurrentCulture);
      }
    }

    [DebuggerStepThrough]
    public static string ToStringInvariant(this object value)
    {
      switch (value)
      {
        case null:
          return string.Empty;
        default:
          return Convert.ToString(value, (IFormatProvider) CultureInfo.InvariantCulture);
      }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public static T Identity<T>(this T value)
    {
      return value;
    }
  }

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
          return (TValue) (object) this.ReadAndConvert<ushort, TimeSpan>(new ReadArrayDelegate<ushort>(this.GetData), values => PlcS5Time.c(values[0]));
        case PlcTypeCode.Time:
          // The duration is a signed count of milliseconds, and its sign is dropped, so -1500 and
          // 1500 both give 1.5 s. Math.Abs throws OverflowException for int.MinValue.
          return (TValue) (object) this.ReadAndConvert<int, TimeSpan>(new ReadArrayDelegate<int>(this.GetData), values => TimeSpan.FromMilliseconds((double) Math.Abs(values[0])));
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

  internal static class ConsoleHelper
  {
    /// <summary>
    /// Without a console, for example when output is redirected, reading the size can throw. This
    /// falls back to 80 columns.
    /// </summary>
    public static int GetWindowWidth()
    {
      try
      {
        return Console.WindowWidth;
      }
      catch (Exception ex) when (ExceptionExtensions.ShouldCatch(ex))
      {
        return 80;
      }
    }

    /// <summary>
    /// This falls back to 25 rows when the height can't be read.
    /// </summary>
    public static int GetWindowHeight()
    {
      try
      {
        return Console.WindowHeight;
      }
      catch (Exception ex) when (ExceptionExtensions.ShouldCatch(ex))
      {
        return 25;
      }
    }

    /// <summary>
    /// Failures are swallowed at each step, so a missing or redirected console never stops startup.
    /// </summary>
    public static void SetupConsole()
    {
      if (MachineId.IsWindows())
      {
        try
        {
          // Virtual terminal mode is switched off first and then on, so the final state is enabled
          // no matter what it was before. Each call is wrapped on its own so one failure doesn't
          // skip the other.
          AnsiConsole.EnableVirtualTerminal(false);
        }
        catch
        {
        }
        try
        {
          AnsiConsole.EnableVirtualTerminal(true);
        }
        catch
        {
        }
      }
      try
      {
        Console.OutputEncoding = Encoding.UTF8;
        // Redirected input and non-Windows systems get UTF-8. An interactive Windows console gets
        // UTF-16 instead.
        if (!MachineId.IsWindows() || Console.IsInputRedirected)
        {
          Console.InputEncoding = Encoding.UTF8;
        }
        else
        {
          Console.InputEncoding = Encoding.Unicode;
          // The standard input reader is replaced so that it uses the new encoding with a 64 KB
          // buffer. BOM detection is off, and the stream is left open when the reader is disposed.
          Console.SetIn((TextReader) new StreamReader(Console.OpenStandardInput(65536), Console.InputEncoding, false, 65536, true));
        }
      }
      catch
      {
      }
    }

    /// <summary>
    /// A null text gives null. The three flags are applied per character in a fixed order, and
    /// control replacement comes first.
    /// </summary>
    public static string SanitizeText(string text, bool replaceControl, bool flattenWhitespace, bool simplifyPunctuation)
    {
      if (text == null)
        return (string) null;
      StringBuilder stringBuilder = new StringBuilder(text.Length);
      for (int index = 0; index < text.Length; ++index)
      {
        char ch = text[index];
        // C0 controls other than CR, LF and TAB, plus DEL and the C1 range U+0080 to U+009F,
        // become U+FFFD. CR, LF and TAB are kept here so the whitespace flag can decide on them.
        if (replaceControl && (ch < ' ' && ch != '\r' && ch != '\n' && ch != '\t' || ch == '\u007F' || ch >= '\u0080' && ch < '\u00A0'))
        {
          stringBuilder.Append('�');
        }
        else
        {
          // Each CR, LF or TAB becomes its own space, so "\r\n" gives two spaces rather than one.
          if (flattenWhitespace && (ch == '\r' || ch == '\n' || ch == '\t'))
          {
            stringBuilder.Append(' ');
            continue;
          }
          if (simplifyPunctuation)
          {
            switch (ch)
            {
              // The registered mark is dropped entirely, so the output can be shorter than the
              // input.
              case '®':
                continue;
              case '–':
                stringBuilder.Append('-');
                continue;
              case '…':
                stringBuilder.Append(StringResolver.GetString(1596900816));
                continue;
              case '‘':
              case '’':
                stringBuilder.Append('\'');
                continue;
              default:
                stringBuilder.Append(ch);
                continue;
            }
          }
          else
            stringBuilder.Append(ch);
        }
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// This returns false instead of throwing when the platform or host doesn't allow setting the
    /// title.
    /// </summary>
    public static bool TrySetTitle(string title)
    {
      try
      {
        Console.Title = title;
      }
      catch (Exception ex) when (ExceptionExtensions.ShouldCatch(ex))
      {
        return false;
      }
      return true;
    }
  }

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
