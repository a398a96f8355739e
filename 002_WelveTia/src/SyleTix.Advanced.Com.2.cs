/*
 * Wraps Win32 console calls, builds a cached byte data type and a case-insensitive regex from
 * resource strings, reads typed arrays through delegate readers into a shared buffer, and encodes
 * or decodes big-endian values. The console helpers call kernel32 directly; GetOemCodePage
 * switches to coreloc.dll on Windows CE. ArrayDataConverter picks a reader in its constructor and
 * a converter in GetValue, both by the same data type taken from cir().del(). NetworkByteCodec's
 * read and write methods mirror each other, so bytes written by a ToBytes overload read back with
 * the matching Read method.
 */
using System;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Net;
using System.Text.RegularExpressions;
using System.Management;

[System.Security.SuppressUnmanagedCodeSecurity()]
internal static class ConsoleHost
{
    /// <summary>
    /// Calls AttachConsole only when the process has no console window; passing -1 attaches to the
    /// parent process's console, and the returned flag is not checked.
    /// </summary>
    public static void AttachToParentConsoleIfNone()
    {
        if (HasNoConsoleWindow())
        {
            ConsoleNative.AttachConsole(-1);
        }
    }

    public static bool HasNoConsoleWindow()
    {
        return ConsoleNative.GetConsoleWindow() == IntPtr.Zero ? true : false;
    }

    public static void ReleaseConsole()
    {
        // Because FreeConsole is imported with SetLastError, GetLastWin32Error still holds the
        // failure code here and becomes the Win32Exception's error.
        if (!ConsoleNative.FreeConsole())
        {
            throw new Win32Exception(Marshal.GetLastWin32Error());
        }
    }

    public static CodePage GetOemCodePage()
    {
        // Windows CE takes the code page from coreloc.dll and every other platform from kernel32;
        // either unsigned result is cast straight to the CodePage enum.
        if (System.Environment.OSVersion.Platform == PlatformID.WinCE)
        {
            return (CodePage)ConsoleNative.GetOEMCPFromCoreLoc();
        }
        else
        {
            return (CodePage)ConsoleNative.GetOEMCP();
        }
    }

    /// <summary>
    /// Raw P/Invoke signatures; every entry sets SetLastError so callers can read the Win32 error
    /// after a call.
    /// </summary>
    internal static class ConsoleNative
    {
        /// Return Type: BOOL->int
        ///dwProcessId: DWORD->unsigned int
        [System.Runtime.InteropServices.DllImportAttribute("kernel32.dll", EntryPoint = "AttachConsole", SetLastError = true)]
        public static extern bool AttachConsole(int dwProcessId);

        /// Return Type: BOOL->int
        [System.Runtime.InteropServices.DllImportAttribute("kernel32.dll", EntryPoint = "FreeConsole", SetLastError = true)]
        public static extern bool FreeConsole();

        /// Return Type: HWND->HWND__*
        [System.Runtime.InteropServices.DllImportAttribute("kernel32.dll", EntryPoint = "GetConsoleWindow", SetLastError = true)]
        public static extern System.IntPtr GetConsoleWindow();

        /// Return Type: DWORD->unsigned int
        [System.Runtime.InteropServices.DllImportAttribute("kernel32.dll", EntryPoint = "GetCurrentThreadId", SetLastError = true)]
        public static extern uint GetCurrentThreadId();

        /// Return Type: UINT->unsigned int
        [System.Runtime.InteropServices.DllImportAttribute("kernel32.dll", EntryPoint = "GetOEMCP", SetLastError = true)]
        public static extern uint GetOEMCP();

        /// Return Type: UINT->unsigned int
        [System.Runtime.InteropServices.DllImportAttribute("coreloc.dll", EntryPoint = "GetOEMCP", SetLastError = true)]
        public static extern uint GetOEMCPFromCoreLoc();

        /// Return Type: HMODULE->HINSTANCE->HINSTANCE__*
        ///lpLibFileName: LPCWSTR->WCHAR*
        [System.Runtime.InteropServices.DllImportAttribute("kernel32.dll", EntryPoint = "LoadLibraryW", ExactSpelling = true, CharSet = System.Runtime.InteropServices.CharSet.Unicode, SetLastError = true)]
        public static extern System.IntPtr LoadLibraryW(string lpLibFileName);
    }
}

/// <summary>
/// Represents an 8 bit value.
/// </summary>
/// <remarks>
/// In .NET this type is internally represented by one byte.
/// </remarks>
internal sealed class ByteDataType : DeviceSessionBase
{
  /// <summary>
  /// Lazily created shared instance, set at most once under syncRoot by GetInstance.
  /// </summary>
  private static ByteDataType instance;

  internal ByteDataType(ExpressionHost host)
      : base(host)
  { }

  public static ByteDataType GetInstance()
  {
      // Static field initializers have already run before any static method, so syncRoot is
      // non-null here even though it is declared further down.
      lock (syncRoot)
      {
          if (instance == null)
              instance = (ByteDataType)Address2.ddw(DataType.Byte, typeof(byte));
      }
      return instance;
  }

  public override object DefaultValue()
  {
      return (byte)0;
  }

  private static object syncRoot = new object();

  /// <summary>
  /// The Create overloads pass the address, and optionally a cache key, on to Address2.ddw with the
  /// same Byte type and byte runtime type that GetInstance uses.
  /// </summary>
  public static ByteDataType Create(Address address)
  {
      return (ByteDataType)Address2.ddw(DataType.Byte, typeof(byte), address);
  }

  public static ByteDataType Create(Address address, CacheKey key)
  {
      return (ByteDataType)Address2.ddw(DataType.Byte, typeof(byte), address, key);
  }

  public override IDescriptor GetSessionInfo()
  {
    return new ByteVariable(this);
  }
}

/// <summary>
/// A Regex subclass whose pattern is assembled from resource strings and selected by PatternKind;
/// the kind is kept so callers can ask which variant was built.
/// </summary>
[System.Serializable()]
internal sealed class PatternRegex : Regex
{
  
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private PatternKind kind;

  public PatternRegex(PatternKind kind)
    : base(BuildPattern(kind), GetOptions())
  {
    this.kind = kind;
  }

  private PatternRegex(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    : base(info, context)
  { }

  /// <summary>
  /// Being static readonly, these parts are loaded before the first instance constructor runs, so
  /// BuildPattern can already use them while the base constructor's arguments are evaluated.
  /// </summary>
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public static readonly string PatternPartOne = ResourceStrings2.GetString(-1955383717);

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public static readonly string PatternPartTwo = ResourceStrings2.GetString(-1955383737);

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  public static readonly string PatternPartThree = ResourceStrings2.GetString(-1955386411);

  public PatternKind GetVariant()
  {
    return kind;
  }

  private static RegexOptions GetOptions()
  {
    // IgnorePatternWhitespace makes unescaped whitespace in the assembled pattern insignificant
    // and lets # start a comment, so any resource string that needs a literal space or # must
    // escape it.
    return RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace;
  }

  private static string BuildPattern(PatternKind kind)
  {
    // Both branches join the same parts in the same order and differ only in five of the eight
    // alternatives in the second joined list; Rfs3964 gets one set, and every other kind gets the
    // other.
    if (kind == PatternKind.Rfs3964)
      return ResourceStrings2.GetString(-1955386567) + PatternPartThree + ResourceStrings2.GetString(-1955383442) + string.Join(ResourceStrings2.GetString(-1955383455), new[] { ResourceStrings2.GetString(-1955383471), ResourceStrings2.GetString(-1955386582) }) + ResourceStrings2.GetString(-1955386596) + PatternPartOne + ResourceStrings2.GetString(-1955386610) + PatternPartTwo + ResourceStrings2.GetString(-1955383442) + string.Join(ResourceStrings2.GetString(-1955383455), new[] { ResourceStrings2.GetString(-1955383463), ResourceStrings2.GetString(-1955383480), ResourceStrings2.GetString(-1955383488), ResourceStrings2.GetString(-1955384136), ResourceStrings2.GetString(-1955384144), ResourceStrings2.GetString(-1955384152), ResourceStrings2.GetString(-1955384157), ResourceStrings2.GetString(-1955384166) }) + ResourceStrings2.GetString(-1955386501);
    else
      return ResourceStrings2.GetString(-1955386567) + PatternPartThree + ResourceStrings2.GetString(-1955383442) + string.Join(ResourceStrings2.GetString(-1955383455), new[] { ResourceStrings2.GetString(-1955383471), ResourceStrings2.GetString(-1955386582) }) + ResourceStrings2.GetString(-1955386596) + PatternPartOne + ResourceStrings2.GetString(-1955386610) + PatternPartTwo + ResourceStrings2.GetString(-1955383442) + string.Join(ResourceStrings2.GetString(-1955383455), new[] { ResourceStrings2.GetString(-1955384282), ResourceStrings2.GetString(-1955383480), ResourceStrings2.GetString(-1955384290), ResourceStrings2.GetString(-1955384136), ResourceStrings2.GetString(-1955384298), ResourceStrings2.GetString(-1955384306), ResourceStrings2.GetString(-1955384319), ResourceStrings2.GetString(-1955384166) }) + ResourceStrings2.GetString(-1955386501);
  }
}

/// <summary>
/// Converts from one datatype to system datatype.
/// </summary>
internal sealed class ArrayDataConverter<T0, T1> : ValueProvider<T0[], T1[]>
{
  /// <summary>
  /// Shared raw buffer sized by cio(); it is filled in place by the chosen reader and cast through
  /// object to whatever element type that reader uses, so that cast works only when the buffer's
  /// runtime array type suits the reader's type.
  /// </summary>
  private T0[] buffer;

  public ArrayDataConverter(Address2 address)
    : base(address)
  {
    buffer = new T0[this.cio()];
    // The constructor does the first read at once, and a data type not listed here throws
    // NotSupportedException before the object can be used.
    switch (cir().del())
    {
      // Bool is the only case that goes through the extended reader, which also passes a bit
      // position along with the area, number and offset.
      case DataType.Bool:
        this.ReadExtendedSegment<byte>(bne);
        return;
      case DataType.Byte:
        this.ReadSegment<byte>(bne);
        return;
      case DataType.Char:
        this.ReadSegment<char>(bne);
        return;
      case DataType.Double:
        this.ReadSegment<double>(bnk);
        return;
      case DataType.Int:
        this.ReadSegment<short>(bng);
        return;
      case DataType.DInt:
        this.ReadSegment<int>(bnh);
        return;
      case DataType.LInt:
        this.ReadSegment<long>(bne);
        return;
      case DataType.Real:
        this.ReadSegment<float>(bnk);
        return;
      case DataType.LReal:
        this.ReadSegment<double>(bnl);
        return;
      case DataType.Word:
        this.ReadSegment<ushort>(bnf);
        return;
      case DataType.DWord:
        this.ReadSegment<uint>(bnh);
        return;
      case DataType.LWord:
        this.ReadSegment<ulong>(bne);
        return;
      default:
        throw new NotSupportedException();
    }
  }

  public override T1[] GetValue()
  {
    // Each call runs the reader again into the same buffer and returns a new converted array;
    // unlike the constructor, an unlisted type returns null instead of throwing.
    switch (cir().del())
    {
      case DataType.Bool:
        // Bytes become bools by testing for nonzero, so a buffer of {0, 1, 5} yields {false, true,
        // true}; the selector delegate is created once and cached in a static field.
        return (T1[])(object)this.ReadAndConvert<byte, bool>(bnf, ByteToBoolConverter.BoolSelector ?? (ByteToBoolConverter.BoolSelector = ByteToBoolConverter.Instance.IsNonZero));
      case DataType.Byte:
        return (T1[])(object)this.ReadAndCast<byte, byte>(bnf);
      case DataType.Char:
        return (T1[])(object)this.ReadAndCast<char, char>(bne);
      case DataType.Double:
        return (T1[])(object)this.ReadAndCast<double, double>(bne);
      case DataType.Int:
        return (T1[])(object)this.ReadAndCast<short, short>(bne);
      case DataType.DInt:
        return (T1[])(object)this.ReadAndCast<int, int>(GetData);
      case DataType.LInt:
        return (T1[])(object)this.ReadAndCast<long, long>(bne);
      case DataType.Real:
        return (T1[])(object)this.ReadAndCast<float, float>(bne);
      case DataType.LReal:
        return (T1[])(object)this.ReadAndCast<double, double>(bne);
      case DataType.Word:
        return (T1[])(object)this.ReadAndCast<ushort, ushort>(bne);
      case DataType.DWord:
        return (T1[])(object)this.ReadAndCast<uint, uint>(bne);
      case DataType.LWord:
        return (T1[])(object)this.ReadAndCast<ulong, ulong>(bne);
      default:
        return null;
    }
  }

  /// <summary>
  /// The identity cast delegate is cached per pair of generic arguments, since each closed
  /// CastConverter type has its own static CastSelector.
  /// </summary>
  private TResultData[] ReadAndCast<TRawData, TResultData>(SegmentReader<TRawData> reader)
  {
    return this.ReadAndConvert<TRawData, TResultData>(reader, CastConverter<TRawData, TResultData>.CastSelector ?? (CastConverter<TRawData, TResultData>.CastSelector = CastConverter<TRawData, TResultData>.Instance.Cast));
  }

  private TResultData[] ReadAndConvert<TRawData, TResultData>(SegmentReader<TRawData> reader, Func<TRawData, TResultData> selector)
  {
    // The holder adapts the Func selector to the Converter delegate that Array.ConvertAll expects.
    DelegateHolder<TRawData, TResultData> holder = new DelegateHolder<TRawData, TResultData>();
    holder.Selector = selector;
    var data = (TRawData[])(object)buffer;
    // Refills the buffer before the conversion, so the returned values reflect this read and not
    // the constructor's earlier one; the reader's int result is discarded.
    reader.Invoke(data);
    buffer = (T0[])(object)data;
    return Array.ConvertAll<TRawData, TResultData>(data, new Converter<TRawData, TResultData>(holder.Apply));
  }

  private void ReadSegment<TRawData>(SegmentReaderBasic<TRawData> reader)
  {
    var context = cir().ddw();
    var data = (TRawData[])(object)buffer;
    // A number of -1 from ajh() is sent as 0, while the count always equals the buffer length set
    // in the constructor.
    reader.Invoke(AddressEncoder.awq(context.aji()), (context.ajh() == -1 ? 0 : context.ajh()), context.ajf(), data.Length, data);
    buffer = (T0[])(object)data;
  }

  private void ReadExtendedSegment<TRawData>(ExtendedSegmentReader<TRawData> reader)
  {
    var context = cir().ddw();
    var data = (TRawData[])(object)buffer;
    reader.Invoke(AddressEncoder.awq(context.aji()), (context.ajh() == -1 ? 0 : context.ajh()), context.ajf(), context.aje(), data.Length, data);
    buffer = (T0[])(object)data;
  }

  [System.Serializable()]
  private sealed class ByteToBoolConverter
  {
    public static Func<byte, bool> BoolSelector;
    public static readonly ByteToBoolConverter Instance = new ByteToBoolConverter();
    public ByteToBoolConverter()
    { }
    internal bool IsNonZero(byte value)
    {
      return value != 0;
    }
  }

  [System.Serializable()]
  private sealed class CastConverter<T2, T3>
  {
    public static Func<T2, T3> CastSelector;
    public static readonly CastConverter<T2, T3> Instance = new CastConverter<T2, T3>();
    public CastConverter()
    { }
    internal T3 Cast(T2 value)
    {
      // Boxing and then unboxing succeeds only when T2 and T3 are the same type, which every
      // ReadAndCast call here satisfies.
      return (T3)(object)value;
    }
  }

  private sealed class DelegateHolder<T2, T3>
  {
    public Func<T2, T3> Selector;
    public DelegateHolder()
    { }
    internal T3 Apply(T2 value)
    {
      return Selector.Invoke(value);
    }
  }

  /// <summary>
  /// Reader shapes that match the arguments passed above: the extended form adds a bit index, the
  /// basic form takes an area, number, offset and count, and the shortest only fills the array.
  /// </summary>
  private delegate int ExtendedSegmentReader<T2>(char area, int number, int offset, int bit, int count, T2[] values);

  private delegate int SegmentReader<T2>(T2[] values);

  private delegate int SegmentReaderBasic<T2>(char area, int number, int offset, int count, T2[] values);
}

/// <summary>
/// Utilities for working with binary data.
/// </summary>
/// <remarks>
/// Values are read and written in network order (big endian), starting at the given offset.
/// 
/// String converters prefix the string data with length indicators.
/// </remarks>
internal static class NetworkByteCodec
{
  /// <summary>
  /// Bounds are not checked beyond what array indexing and BitConverter enforce, so an offset too
  /// close to the end throws from those calls.
  /// </summary>
  public static byte ReadByte(byte[] data, int offset)
  {
    return data[offset];
  }

  public static sbyte ReadSByte(byte[] data, int offset)
  {
    return (sbyte)data[offset];
  }

  /// <summary>
  /// Only one byte is read, so the resulting char is always in the range 0 to 255.
  /// </summary>
  public static char ReadChar(byte[] data, int offset)
  {
    return (char)(data[offset]);
  }

  public static short ReadInt16(byte[] data, int offset)
  {
    // On a little-endian host HostToNetworkOrder swaps the bytes that BitConverter read, so {0x01,
    // 0x02} gives 258.
    return IPAddress.HostToNetworkOrder(BitConverter.ToInt16(data, offset));
  }

  public static ushort ReadUInt16(byte[] data, int offset)
  {
    // The signed value is reinterpreted bit for bit, so {0xFF, 0xFE} reads as -2 and then as
    // 65534.
    return (ushort)NetworkByteCodec.ReadInt16(data, offset);
  }

  public static int ReadInt32(byte[] data, int offset)
  {
    return IPAddress.HostToNetworkOrder(BitConverter.ToInt32(data, offset));
  }

  public static uint ReadUInt32(byte[] data, int offset)
  {
    return (uint)NetworkByteCodec.ReadInt32(data, offset);
  }

  public static long ReadInt64(byte[] data, int offset)
  {
    return IPAddress.HostToNetworkOrder(BitConverter.ToInt64(data, offset));
  }

  public static ulong ReadUInt64(byte[] data, int offset)
  {
    return (ulong)NetworkByteCodec.ReadInt64(data, offset);
  }

  public static float ReadSingle(byte[] data, int offset)
  {
    // The big-endian 32-bit pattern is reused as IEEE float bits instead of being converted
    // numerically; ReadDouble does the same with 64 bits.
    return BitConverter.ToSingle(BitConverter.GetBytes(NetworkByteCodec.ReadInt32(data, offset)), 0);
  }

  public static double ReadDouble(byte[] data, int offset)
  {
    return BitConverter.ToDouble(BitConverter.GetBytes(NetworkByteCodec.ReadInt64(data, offset)), 0);
  }

  public static string ReadString(byte[] data, int offset)
  {
    // The byte at offset is skipped and the byte after it gives the character count, with
    // characters starting at offset + 2, which is the layout ToBytes(string) writes.
    byte length = data[offset + 1];
    var chars = new char[length];
    for (int index = 0; index < length; index++)
    {
      chars[index] = (char)data[offset + 2 + index];
    }
    return new string(chars);
  }

  public static DateTime ReadShortDate(byte[] data, int offset)
  {
    // The two bytes give an unsigned day count from PlcDateValue.MinDate, so {0x00, 0x0A} is
    // MinDate plus ten days.
    ushort days = NetworkByteCodec.ReadUInt16(data, offset);
    return PlcDateValue.MinDate.AddDays(days);
  }
  public static DateTime ReadDateTime(byte[] data, int offset)
  {
    byte[] bytes = new byte[8];
    // Array.Copy throws if fewer than eight bytes remain after offset; ReadDateTime12 needs
    // twelve.
    Array.Copy(data, offset, bytes, 0, bytes.Length);
    return DateTimeValue.DecodeDateTime(bytes);
  }

  public static DateTime ReadDateTime12(byte[] data, int offset)
  {
    byte[] bytes = new byte[12];
    Array.Copy(data, offset, bytes, 0, bytes.Length);
    return DateTime12Codec.bpk(bytes);
  }

  public static TimeSpan ReadInt32Milliseconds(byte[] data, int offset)
  {
    // The raw value is a signed millisecond count, so -1500 ms gives a negative span.
    return TimeSpan.FromMilliseconds(NetworkByteCodec.ReadInt32(data, offset));
  }

  public static TimeSpan ReadUInt32Milliseconds(byte[] data, int offset)
  {
    // The unsigned count tops out at 4294967295 ms, about 49.7 days.
    return TimeSpan.FromMilliseconds(NetworkByteCodec.ReadUInt32(data, offset));
  }

  public static TimeSpan ReadTimeSpan(byte[] data, int offset)
  {
    return S5TimeValue.DecodeS5Time(NetworkByteCodec.ReadUInt16(data, offset));
  }

  public static byte[] ToBytes(byte value)
  {
    return new byte[] { value };
  }

  public static byte[] ToBytes(sbyte value)
  {
    return ToBytes((byte)value);
  }

  public static byte[] ToBytes(char value)
  {
    return new byte[] { (byte)value };
  }

  public static byte[] ToBytes(short value)
  {
    // NetworkToHostOrder performs the same byte swap as the read side, so 258 is written as {0x01,
    // 0x02}.
    value = IPAddress.NetworkToHostOrder(value);
    return BitConverter.GetBytes(value);
  }

  public static byte[] ToBytes(ushort value)
  {
    return ToBytes((short)value);
  }

  public static byte[] ToBytes(int value)
  {
    value = IPAddress.NetworkToHostOrder(value);
    return BitConverter.GetBytes(value);
  }

  public static byte[] ToBytes(uint value)
  {
    return ToBytes((int)value);
  }

  public static byte[] ToBytes(long value)
  {
    value = IPAddress.NetworkToHostOrder(value);
    return BitConverter.GetBytes(value);
  }

  public static byte[] ToBytes(ulong value)
  {
    return ToBytes((long)value);
  }

  public static byte[] ToBytes(float value)
  {
    // The float's IEEE bits are taken as an int and written big-endian, mirroring ReadSingle.
    return ToBytes(BitConverter.ToInt32(BitConverter.GetBytes(value), 0));
  }

  public static byte[] ToBytes(double value)
  {
    return ToBytes(BitConverter.ToInt64(BitConverter.GetBytes(value), 0));
  }

  public static byte[] ToBytes(string value)
  {
    // Null and empty both produce two zero bytes, which ReadString reads back as an empty string.
    if (string.IsNullOrEmpty(value))
      return new byte[2];

    // Strings longer than 254 characters are cut to 254, and each char keeps only its low byte, so
    // "AB" becomes {0, 2, 0x41, 0x42} with the first byte left at zero.
    byte length = (byte)Math.Min(value.Length, 254);
    var bytes = new byte[length + 2];
    bytes[1] = length;
    for (int index = 0; index < length; index++)
    {
      bytes[index + 2] = (byte)value[index];
    }
    return bytes;
  }

  public static byte[] ToBytes(DateTime value, DateTimeFormat format)
  {
    switch (format)
    {
      case DateTimeFormat.Date:
        // The day count is cut to an unsigned 16-bit value, dropping any part of a day, so MinDate
        // plus 3.5 days is written as {0x00, 0x03}.
        return ToBytes((ushort)value.Subtract(PlcDateValue.MinDate).TotalDays);
      case DateTimeFormat.DateAndTime:
        return DateTimeValue.EncodeDateTime(value);
      case DateTimeFormat.TimeOfDay:
        return DateTime12Codec.bpk(value);
      default:
        throw new NotSupportedException();
    }
  }

  public static byte[] ToBytes(TimeSpan value, TimeSpanFormat format)
  {
    switch (format)
    {
      case TimeSpanFormat.Time:
        // Fractions of a millisecond are truncated toward zero. A negative span stays negative,
        // and ReadInt32Milliseconds reads it back as negative.
        return ToBytes((int)value.TotalMilliseconds);
      case TimeSpanFormat.TimeOfDay:
        // The whole millisecond count is written as unsigned, the counterpart of
        // ReadUInt32Milliseconds.
        return ToBytes((uint)value.TotalMilliseconds);
      case TimeSpanFormat.S5Time:
        return ToBytes(S5TimeValue.EncodeS5Time(value));
    }
    // Reached only by a format not handled by the switch, since every handled case returns.
    throw new NotSupportedException();
  }
}
