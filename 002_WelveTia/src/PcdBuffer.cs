/*
 * Records where a typed field lives and copies its raw bytes into caller variables. Each bind
 * overload stores into State the area, index, offset, optional bit index, element count, element
 * kind and a numeric mode, and sets State.Size to the kind's width from PCDtSize times the count.
 * Each CopyFrom or GetData overload copies bytes from State.RawBytes into a caller variable or
 * array, but only while State.Repeat is 0, and returns Repeat. The order that works is bind first,
 * so Size is known, then fill RawBytes and set Repeat to 0 (SetCode is one way), then copy.
 */
using System;

internal class PcdBuffer
{
    /// <summary>
    /// Holds the field descriptor, the raw byte store and the Repeat gate. Every bind writes it and
    /// every copy reads it, so rebinding changes what the next copy does.
    /// </summary>
    internal AddressSpec State;
    /// <summary>
    /// Result of the last bind. It is 0 on success and -20 when an array overload got fewer
    /// elements than count. BindString leaves it unchanged, and SetStatus can overwrite it.
    /// </summary>
    internal int Status;
    internal int Spare;
    /// <summary>
    /// Starts unbound, with Size 0 and Repeat -1. Every copy method needs Repeat to be exactly 0,
    /// so a new buffer copies nothing until Repeat is changed.
    /// </summary>
    public PcdBuffer()
    {
        State = new AddressSpec();
        // Any value other than 0 blocks copying, so -1 means no data can be copied yet.
        State.Repeat = -1;
        Status = 0;
        State.Size = 0;
    }
    /// <summary>
    /// Byte width for each element kind, indexed by the kind value that SetFieldInfo receives. The
    /// bind overloads use 0 for byte and sbyte, 1 for ushort, 2 for short and char, 3 for uint, 4
    /// for int, 5 for float, 6 for double, 7 for string, 8 for long and 9 for ulong. A kind outside
    /// 0 to 9 makes the lookup in SetFieldInfo throw IndexOutOfRangeException.
    /// </summary>
    internal static readonly int[] PCDtSize = new int[10]
    {
        1,
        2,
        2,
        4,
        4,
        4,
        8,
        1,
        8,
        8
    };
    /// <summary>
    /// Builds a string from bytes up to the first zero byte, or from all bytes if none is zero, one
    /// char per byte. For example, bytes {65, 66, 0, 67} give "AB", and a leading zero or an empty
    /// array gives an empty string.
    /// </summary>
    private static string DecodeString(byte[] bytes)
    {
        int length = bytes.Length;
        // Only the first zero counts, so any bytes after it are dropped even if they are nonzero.
        int terminator = Array.IndexOf(bytes, (byte)0);
        if (terminator >= 0)
        {
            length = terminator;
        }
        char[] chars = new char[length];
        for (int i = 0; i < length; i++)
        {
            // Each byte value 0 to 255 becomes the char with the same code (U+0000 to U+00FF). No
            // encoding is applied, so multi-byte encoded text comes out as one char per byte.
            chars[i] = (char)bytes[i];
        }
        return new string(chars);
    }
    /// <summary>
    /// Overwrites every descriptor field and recomputes Size. State.Repeat is left alone, so a
    /// Repeat of 0 left from earlier data still lets copies run after a rebind. The kind is stored
    /// as an int in Subindex, and Size is its PCDtSize width multiplied by count.
    /// </summary>
    public void SetFieldInfo(char area, int index, int count, int offset, int bitIndex, int mode, ElementKind kind)
    {
        State.Area = area;
        State.Mode = mode;
        State.Index = index;
        State.Count = count;
        State.Offset = offset;
        State.BitIndex = bitIndex;
        State.Subindex = (int)kind;
        // For example, kind 6 (8 bytes) with count 3 gives Size 24, and kind 7 with count 11 gives
        // 11. A count of 0 gives Size 0, so later copies move nothing.
        State.Size = PCDtSize[(int)kind] * count;
    }
    /// <summary>
    /// Every Configure helper calls SetFieldInfo through this method, so it is the one place where
    /// a bind turns into descriptor values.
    /// </summary>
    private void ApplyFieldInfo(char area, int index, int count, int offset, int bitIndex, int mode, ElementKind kind)
    {
        SetFieldInfo(area, index, count, offset, bitIndex, mode, kind);
    }
    /// <summary>
    /// This is the only helper that passes the caller's bit index through, always with mode 0. It
    /// is used by every BindWithCount overload.
    /// </summary>
    private void ConfigureWithBit(char area, int index, int count, int offset, int bitIndex, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, bitIndex, 0, kind);
    }
    /// <summary>
    /// Mode 1 with bit index 0. It is used by BindAt for byte, sbyte, short, char, ushort, int,
    /// uint, float and double.
    /// </summary>
    private void ConfigureModeOne(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 1, kind);
    }
    /// <summary>
    /// Mode 2, used only by the BindAtSwapped overloads.
    /// </summary>
    private void ConfigureModeTwo(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 2, kind);
    }
    /// <summary>
    /// Mode 3, used only by the BindAtModeThree overloads.
    /// </summary>
    private void ConfigureModeThree(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 3, kind);
    }
    /// <summary>
    /// Mode 4, used by the BindAtModeFour overloads for int, uint, float and double. Its short,
    /// char and ushort overloads go to mode 8 instead.
    /// </summary>
    private void ConfigureModeFour(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 4, kind);
    }
    /// <summary>
    /// Mode 5, used only by the BindAtModeFive overloads.
    /// </summary>
    private void ConfigureModeFive(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 5, kind);
    }
    /// <summary>
    /// Mode 6, used by the float and double BindAtModeSeven overloads.
    /// </summary>
    private void ConfigureModeSix(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 6, kind);
    }
    /// <summary>
    /// Uses mode 11, the unsigned 64-bit code; ConfigureModeEleven uses 10, the signed one.
    /// </summary>
    private void ConfigureUnsignedModeEleven(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 11, kind);
    }
    /// <summary>
    /// Mode 10. It is used by BindAt for long and by the float and double BindAtModeSix overloads.
    /// </summary>
    private void ConfigureModeEleven(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 10, kind);
    }
    /// <summary>
    /// Mode 12, used only by the double BindAtModeEight overloads.
    /// </summary>
    private void ConfigureModeTwelve(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 12, kind);
    }
    /// <summary>
    /// Mode 7. It is used by BindAtModeSix for int and uint, by BindAtModeEight for float and by
    /// BindAtModeNine for double.
    /// </summary>
    private void ConfigureModeSeven(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 7, kind);
    }
    /// <summary>
    /// Mode 8. It is used by BindAtModeFour for short, char and ushort, by BindAtModeSeven for int
    /// and uint, by BindAtModeNine for float and by BindAtModeTen for double.
    /// </summary>
    private void ConfigureModeEight(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 8, kind);
    }
    /// <summary>
    /// Copies length bytes one at a time, choosing the direction so that overlapping ranges still
    /// come out right. When the pointers are equal, or length is 0, it writes nothing. It does no
    /// bounds checking, so callers must make sure both ranges hold length bytes.
    /// </summary>
    internal unsafe void CopyBytes(void* source, void* destination, int length)
    {
        byte* src = (byte*)source;
        byte* dst = (byte*)destination;
        // When the source is above the destination, copying forward reads each source byte before
        // any write reaches it. When the source is below, a forward copy would overwrite bytes not
        // yet read, which is why the backward branch exists.
        if (src > dst)
        {
            for (; length != 0; length--)
            {
                *dst++ = *src++;
            }
        }
        else if (src < dst)
        {
            // Both pointers start one past the end and are decremented before each byte. For
            // example, with length 4 the bytes are copied at positions 3, 2, 1 and 0.
            src += length;
            dst += length;
            for (; length != 0; length--)
            {
                *--dst = *--src;
            }
        }
    }
    /// <summary>
    /// Copies State.Size raw bytes into the memory starting at buffer. The return value is Repeat:
    /// 0 when the copy ran, any other value when it was skipped and buffer was left unchanged.
    /// </summary>
    public unsafe int CopyFrom(ref byte buffer)
    {
        // This gate is the only check on the data. When Repeat is not 0 nothing is touched, even
        // if RawBytes already holds bytes.
        if (State.Repeat == 0)
        {
            // Taking the address of element 0 needs RawBytes to hold at least one element;
            // indexing an empty array throws IndexOutOfRangeException. RawBytes should also hold
            // at least Size bytes, because CopyBytes does not check.
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (byte* target = &buffer)
                {
                    // State.Size bytes are written from the first byte of the target, so with
                    // count above 1 the target must be the first of count elements, such as the
                    // first element of an array passed by ref.
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        // Callers can treat 0 as "copied" and any other value as "not copied".
        return State.Repeat;
    }
    /// <summary>
    /// For arrays, the bind overloads only guarantee that the array length is at least count. Here
    /// no more than the buffer length is copied, so a null or empty buffer receives nothing.
    /// </summary>
    public unsafe int CopyFrom(byte[] buffer)
    {
        // The copy length is capped by the array length, not by count. An array that passed the
        // bind check with more elements than count still gets at most Size bytes.
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                // In C#, fixed on a null or empty array gives a null pointer. The length below is
                // then 0, so CopyBytes writes nothing.
                fixed (byte* target = buffer)
                {
                    // For example, with Size 8 and a 5-byte array, 5 bytes are copied; with Size 3
                    // and the same array, 3 bytes are copied.
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// An sbyte is one byte, the same width as kind 0 that its bind overloads use. Size bytes are
    /// written from buffer onward.
    /// </summary>
    public unsafe int CopyFrom(ref sbyte buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (sbyte* target = &buffer)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// sizeof(sbyte) is 1, so the cap is the element count. For example, 4 elements cap the copy at
    /// 4 bytes.
    /// </summary>
    public unsafe int CopyFrom(sbyte[] buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (sbyte* target = buffer)
                {
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length * sizeof(sbyte)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// Each char takes 2 bytes, matching kind 2. The bytes are copied raw, not decoded, so the
    /// resulting chars depend on how the bytes are laid out in memory. CopyStringFrom is the path
    /// that decodes text.
    /// </summary>
    public unsafe int CopyFrom(ref char buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (char* target = &buffer)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// The cap is counted in bytes. For example, a char[3] holds 6 bytes, so with count 5 (Size 10)
    /// only the first 6 bytes are copied and the last two chars of the bound range are dropped.
    /// </summary>
    public unsafe int CopyFrom(char[] buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (char* target = buffer)
                {
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length * sizeof(char)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// short and ushort are both 2 bytes wide. With count above 1, the ref target must be the first
    /// of count adjacent values.
    /// </summary>
    public unsafe int CopyFrom(ref short buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (short* target = &buffer)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// For example, a short[4] caps the copy at 8 bytes, which is exactly Size for count 4 of kind
    /// 2.
    /// </summary>
    public unsafe int CopyFrom(short[] buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (short* target = buffer)
                {
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length * sizeof(short)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// Same copy as the short overload; only the pointer type differs, and the bytes are
    /// reinterpreted as unsigned.
    /// </summary>
    public unsafe int CopyFrom(ref ushort buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (ushort* target = &buffer)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// For example, a ushort[2] caps the copy at 4 bytes, even if Size was set to 6 by count 3.
    /// </summary>
    public unsafe int CopyFrom(ushort[] buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (ushort* target = buffer)
                {
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length * sizeof(ushort)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// Works the same way as the CopyFrom overloads, just under a different name, here for int (4
    /// bytes, kind 4).
    /// </summary>
    public unsafe int GetData(ref int Buf)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (int* target = &Buf)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// For example, with count 3 of kind 4, Size is 12. An int[2] caps the copy at 8 bytes, so only
    /// two values are written.
    /// </summary>
    public unsafe int GetData(int[] Buf)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (int* target = Buf)
                {
                    CopyBytes(source, target, Math.Min(State.Size, Buf == null ? 0 : Buf.Length * sizeof(int)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// uint is 4 bytes (kind 3), so count 2 gives an 8-byte copy into the target and the value
    /// after it.
    /// </summary>
    public unsafe int CopyFrom(ref uint buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (uint* target = &buffer)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// The cap is buffer.Length times 4 bytes. A null array gives 0 and nothing is copied.
    /// </summary>
    public unsafe int CopyFrom(uint[] buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (uint* target = buffer)
                {
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length * sizeof(uint)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// ulong is 8 bytes (kind 9, bound with mode 11). Size bytes are written from buffer onward.
    /// </summary>
    public unsafe int CopyFrom(ref ulong buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (ulong* target = &buffer)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// For example, a ulong[1] caps the copy at 8 bytes, even when Size is 16.
    /// </summary>
    public unsafe int CopyFrom(ulong[] buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (ulong* target = buffer)
                {
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length * sizeof(ulong)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// long is 8 bytes (kind 8, bound with mode 10). The target must have room for Size bytes.
    /// </summary>
    public unsafe int CopyFrom(ref long buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (long* target = &buffer)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// The cap is buffer.Length times 8 bytes. An empty array gets nothing.
    /// </summary>
    public unsafe int CopyFrom(long[] buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (long* target = buffer)
                {
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length * sizeof(long)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// float is 4 bytes (kind 5). The raw bytes are reinterpreted as float with no conversion.
    /// </summary>
    public unsafe int CopyFrom(ref float buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (float* target = &buffer)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// For example, a float[2] receives at most 8 bytes, even with Size 12.
    /// </summary>
    public unsafe int CopyFrom(float[] buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (float* target = buffer)
                {
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length * sizeof(float)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// Unlike the byte copies, this ignores State.Size. It decodes all of RawBytes up to the first
    /// zero byte and assigns a new string to buffer. When Repeat is not 0, buffer keeps its old
    /// value.
    /// </summary>
    public int CopyStringFrom(ref string buffer)
    {
        if (State.Repeat == 0)
        {
            buffer = DecodeString(State.RawBytes);
        }
        return State.Repeat;
    }
    /// <summary>
    /// double is 8 bytes (kind 6). The raw bytes are reinterpreted as double with no conversion.
    /// </summary>
    public unsafe int CopyFrom(ref double buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (double* target = &buffer)
                {
                    CopyBytes(source, target, State.Size);
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// For example, a double[3] caps the copy at 24 bytes, which equals Size for count 3.
    /// </summary>
    public unsafe int CopyFrom(double[] buffer)
    {
        if (State.Repeat == 0)
        {
            fixed (byte* source = &State.RawBytes[0])
            {
                fixed (double* target = buffer)
                {
                    CopyBytes(source, target, Math.Min(State.Size, buffer == null ? 0 : buffer.Length * sizeof(double)));
                }
            }
        }
        return State.Repeat;
    }
    /// <summary>
    /// This is the only bind family that keeps the caller's bit index, and it always uses mode 0.
    /// For ref targets, only the parameter type matters: it picks the element kind. Status is
    /// always 0 here.
    /// </summary>
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ref byte value)
    {
        // Byte uses kind 0, so Size equals count. For example, count 4 gives 4.
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)0);
        this.Status = 0;
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, byte[] values)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)0);
        // The array is checked only for having at least count elements; a null array throws
        // NullReferenceException at GetLength. A short array still gets its descriptor stored,
        // because the configure step runs first. For example, count 5 with 3 elements sets Status
        // to -20.
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ref sbyte value)
    {
        // sbyte shares kind 0 with byte, so count 2 gives Size 2.
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)0);
        this.Status = 0;
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, sbyte[] values)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)0);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ref char value)
    {
        // char is bound as kind 2, the same as short, because both are 2 bytes wide. For example,
        // count 3 gives Size 6.
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, char[] values)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ref short value)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, short[] values)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ref ushort value)
    {
        // ushort uses kind 1, which is separate from short's kind 2, though both widths are 2
        // bytes.
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)1);
        this.Status = 0;
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ushort[] values)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)1);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ref int value)
    {
        // int is kind 4 and uint is kind 3, both 4 bytes wide. For example, count 2 gives Size 8.
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)4);
        this.Status = 0;
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, int[] values)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)4);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ref uint value)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)3);
        this.Status = 0;
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, uint[] values)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)3);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ref float value)
    {
        // float is kind 5 (4 bytes) and double is kind 6 (8 bytes). For example, count 2 of double
        // gives Size 16.
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, float[] values)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, ref double value)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindWithCount(char area, int index, int offset, int bitIndex, int count, double[] values)
    {
        this.ConfigureWithBit(area, index, count, offset, bitIndex, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Like BindWithCount, but with mode 1 and bit index 0. Kinds and sizes are the same as there.
    /// The ref overloads always set Status to 0.
    /// </summary>
    public int BindAt(char area, int index, int offset, int count, ref byte value)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)0);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, byte[] values)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)0);
        // For example, count 2 with a 2-element array passes and Status becomes 0; count 3 with
        // the same array gives -20.
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ref sbyte value)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)0);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, sbyte[] values)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)0);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ref short value)
    {
        // short and char both map to kind 2 under mode 1. For example, count 4 gives Size 8.
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, short[] values)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ref char value)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, char[] values)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ref ushort value)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)1);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ushort[] values)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)1);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ref int value)
    {
        // For example, int with count 5 gives Size 20 (4 bytes times 5).
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)4);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, int[] values)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)4);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ref uint value)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)3);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, uint[] values)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)3);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ref float value)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, float[] values)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ref double value)
    {
        // For example, double with count 2 gives Size 16 under mode 1.
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, double[] values)
    {
        this.ConfigureModeOne(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 2 with bit index 0. This family offers only 2-, 4- and 8-byte kinds; there are no byte
    /// or sbyte overloads.
    /// </summary>
    public int BindAtSwapped(char area, int index, int offset, int count, ref short value)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, short[] values)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, ref char value)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, char[] values)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, ref ushort value)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)1);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, ushort[] values)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)1);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, ref int value)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)4);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, int[] values)
    {
        // For example, an int[] with count 2 and length 2 gives Size 8, mode 2 and Status 0.
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)4);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, ref uint value)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)3);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, uint[] values)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)3);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, ref float value)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, float[] values)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, ref double value)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtSwapped(char area, int index, int offset, int count, double[] values)
    {
        this.ConfigureModeTwo(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 3 with bit index 0. It offers the same 2-, 4- and 8-byte kinds as BindAtSwapped.
    /// </summary>
    public int BindAtModeThree(char area, int index, int offset, int count, ref short value)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, short[] values)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, ref char value)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, char[] values)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, ref ushort value)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)1);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, ushort[] values)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)1);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, ref int value)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)4);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, int[] values)
    {
        // For example, int with count 3 gives Size 12 under mode 3.
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)4);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, ref uint value)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)3);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, uint[] values)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)3);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, ref float value)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, float[] values)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, ref double value)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeThree(char area, int index, int offset, int count, double[] values)
    {
        this.ConfigureModeThree(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 4, offered only for the 4- and 8-byte kinds here. The 2-byte overloads of this name
    /// further down use mode 8.
    /// </summary>
    public int BindAtModeFour(char area, int index, int offset, int count, ref int value)
    {
        this.ConfigureModeFour(area, index, count, offset, (ElementKind)4);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, int[] values)
    {
        this.ConfigureModeFour(area, index, count, offset, (ElementKind)4);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, ref uint value)
    {
        this.ConfigureModeFour(area, index, count, offset, (ElementKind)3);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, uint[] values)
    {
        this.ConfigureModeFour(area, index, count, offset, (ElementKind)3);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, ref float value)
    {
        this.ConfigureModeFour(area, index, count, offset, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, float[] values)
    {
        this.ConfigureModeFour(area, index, count, offset, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, ref double value)
    {
        this.ConfigureModeFour(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, double[] values)
    {
        // For example, double with count 1 gives Size 8 under mode 4.
        this.ConfigureModeFour(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 5, offered only for int, uint, float and double.
    /// </summary>
    public int BindAtModeFive(char area, int index, int offset, int count, ref int value)
    {
        this.ConfigureModeFive(area, index, count, offset, (ElementKind)4);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFive(char area, int index, int offset, int count, int[] values)
    {
        this.ConfigureModeFive(area, index, count, offset, (ElementKind)4);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeFive(char area, int index, int offset, int count, ref uint value)
    {
        this.ConfigureModeFive(area, index, count, offset, (ElementKind)3);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFive(char area, int index, int offset, int count, uint[] values)
    {
        this.ConfigureModeFive(area, index, count, offset, (ElementKind)3);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeFive(char area, int index, int offset, int count, ref float value)
    {
        this.ConfigureModeFive(area, index, count, offset, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFive(char area, int index, int offset, int count, float[] values)
    {
        this.ConfigureModeFive(area, index, count, offset, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeFive(char area, int index, int offset, int count, ref double value)
    {
        this.ConfigureModeFive(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFive(char area, int index, int offset, int count, double[] values)
    {
        // For example, double with count 4 gives Size 32 under mode 5.
        this.ConfigureModeFive(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// 64-bit integers are stored with mode 10 (long, kind 8) and mode 11 (ulong, kind 9), not
    /// mode 1, both 8 bytes.
    /// </summary>
    public int BindAt(char area, int index, int offset, int count, ref long value)
    {
        this.ConfigureModeEleven(area, index, count, offset, (ElementKind)8);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, long[] values)
    {
        // For example, count 4 gives Size 32 (8 bytes each) under mode 10.
        this.ConfigureModeEleven(area, index, count, offset, (ElementKind)8);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ref ulong value)
    {
        this.ConfigureUnsignedModeEleven(area, index, count, offset, (ElementKind)9);
        this.Status = 0;
        return this.Status;
    }
    public int BindAt(char area, int index, int offset, int count, ulong[] values)
    {
        // ulong takes kind 9 under mode 11. With the same count as long, it has the same Size.
        this.ConfigureUnsignedModeEleven(area, index, count, offset, (ElementKind)9);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Despite the name, these float and double overloads set mode 10, while the int and uint
    /// BindAtModeSix overloads set mode 7. The name does not give the mode; the Configure helper it
    /// calls does.
    /// </summary>
    public int BindAtModeSix(char area, int index, int offset, int count, ref float value)
    {
        this.ConfigureModeEleven(area, index, count, offset, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeSix(char area, int index, int offset, int count, float[] values)
    {
        // For example, float with count 2 gives Size 8 under mode 10, unlike the mode 7 that the
        // int overloads of this name set.
        this.ConfigureModeEleven(area, index, count, offset, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeSix(char area, int index, int offset, int count, ref double value)
    {
        this.ConfigureModeEleven(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeSix(char area, int index, int offset, int count, double[] values)
    {
        this.ConfigureModeEleven(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 6, not 7. The int and uint overloads of this name use mode 8.
    /// </summary>
    public int BindAtModeSeven(char area, int index, int offset, int count, ref float value)
    {
        this.ConfigureModeSix(area, index, count, offset, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeSeven(char area, int index, int offset, int count, float[] values)
    {
        // For example, float with count 3 gives Size 12 under mode 6.
        this.ConfigureModeSix(area, index, count, offset, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeSeven(char area, int index, int offset, int count, ref double value)
    {
        this.ConfigureModeSix(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeSeven(char area, int index, int offset, int count, double[] values)
    {
        this.ConfigureModeSix(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 12 for double. The float overload of this name uses mode 7.
    /// </summary>
    public int BindAtModeEight(char area, int index, int offset, int count, ref double value)
    {
        this.ConfigureModeTwelve(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeEight(char area, int index, int offset, int count, double[] values)
    {
        this.ConfigureModeTwelve(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 9, used only by BindString.
    /// </summary>
    private void ConfigureModeNine(char area, int index, int count, int offset, ElementKind kind)
    {
        ApplyFieldInfo(area, index, count, offset, 0, 9, kind);
    }
    /// <summary>
    /// Binds a text field. Only the offset and the length are stored; the string is not read.
    /// Status is not changed, and the return is always 0.
    /// </summary>
    public int BindString(char area, int index, int offset, int length, ref string value)
    {
        // Kind 7 is 1 byte, so Size is length plus 1. For example, length 10 gives Size 11.
        this.ConfigureModeNine(area, index, length + 1, offset, (ElementKind)7);
        return 0;
    }
    /// <summary>
    /// The int and uint overloads of this name use mode 7, while its float and double overloads use
    /// mode 10.
    /// </summary>
    public int BindAtModeSix(char area, int index, int offset, int count, ref int value)
    {
        this.ConfigureModeSeven(area, index, count, offset, (ElementKind)4);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeSix(char area, int index, int offset, int count, int[] values)
    {
        // For example, int with count 2 gives Size 8 under mode 7.
        this.ConfigureModeSeven(area, index, count, offset, (ElementKind)4);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeSix(char area, int index, int offset, int count, ref uint value)
    {
        this.ConfigureModeSeven(area, index, count, offset, (ElementKind)3);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeSix(char area, int index, int offset, int count, uint[] values)
    {
        this.ConfigureModeSeven(area, index, count, offset, (ElementKind)3);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 7 for float, while the double BindAtModeEight overloads use mode 12.
    /// </summary>
    public int BindAtModeEight(char area, int index, int offset, int count, ref float value)
    {
        this.ConfigureModeSeven(area, index, count, offset, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeEight(char area, int index, int offset, int count, float[] values)
    {
        this.ConfigureModeSeven(area, index, count, offset, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 7 for double, while the float BindAtModeNine overloads use mode 8.
    /// </summary>
    public int BindAtModeNine(char area, int index, int offset, int count, ref double value)
    {
        this.ConfigureModeSeven(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeNine(char area, int index, int offset, int count, double[] values)
    {
        this.ConfigureModeSeven(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// These 2-byte overloads of BindAtModeFour set mode 8, not mode 4. For example, short with
    /// count 3 gives Size 6.
    /// </summary>
    public int BindAtModeFour(char area, int index, int offset, int count, ref short value)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, short[] values)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, ref char value)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)2);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, char[] values)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)2);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, ref ushort value)
    {
        // ushort keeps kind 1 here, as in the other families.
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)1);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeFour(char area, int index, int offset, int count, ushort[] values)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)1);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// The int and uint overloads of BindAtModeSeven use mode 8, while its float and double
    /// overloads use mode 6.
    /// </summary>
    public int BindAtModeSeven(char area, int index, int offset, int count, ref int value)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)4);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeSeven(char area, int index, int offset, int count, int[] values)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)4);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    public int BindAtModeSeven(char area, int index, int offset, int count, ref uint value)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)3);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeSeven(char area, int index, int offset, int count, uint[] values)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)3);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 8 for float under this name.
    /// </summary>
    public int BindAtModeNine(char area, int index, int offset, int count, ref float value)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)5);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeNine(char area, int index, int offset, int count, float[] values)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)5);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Mode 8 for double. This is the only family named BindAtModeTen.
    /// </summary>
    public int BindAtModeTen(char area, int index, int offset, int count, ref double value)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)6);
        this.Status = 0;
        return this.Status;
    }
    public int BindAtModeTen(char area, int index, int offset, int count, double[] values)
    {
        this.ConfigureModeEight(area, index, count, offset, (ElementKind)6);
        this.Status = ((values.GetLength(0) >= count) ? 0 : (-20));
        return this.Status;
    }
    /// <summary>
    /// Returns the result of the last bind, or whatever SetStatus stored after it.
    /// </summary>
    public int GetStatus()
    {
        return this.Status;
    }
    /// <summary>
    /// Overwrites the bind result without any check.
    /// </summary>
    public void SetStatus(int value)
    {
        this.Status = value;
    }
    /// <summary>
    /// Returns State.Area, the area char stored by the last bind, as an int.
    /// </summary>
    public int GetTag()
    {
        return this.State.Area;
    }
    /// <summary>
    /// Changes the area alone; Size and the other fields stay as they are.
    /// </summary>
    public void SetTag(int value)
    {
        this.State.Area = value;
    }
    /// <summary>
    /// Returns State.Mode, the mode number chosen by the last bind.
    /// </summary>
    public int GetKind()
    {
        return this.State.Mode;
    }
    /// <summary>
    /// Sets the mode directly, outside the Configure helpers.
    /// </summary>
    public void SetKind(int value)
    {
        this.State.Mode = value;
    }
    /// <summary>
    /// Returns State.Index, the index argument of the last bind.
    /// </summary>
    public int GetWidth()
    {
        return this.State.Index;
    }
    /// <summary>
    /// Writes State.Index only; it has no effect on Size.
    /// </summary>
    public void SetWidth(int value)
    {
        this.State.Index = value;
    }
    /// <summary>
    /// Returns State.Count, the element count used when Size was computed.
    /// </summary>
    public int GetHeight()
    {
        return this.State.Count;
    }
    /// <summary>
    /// Does not recompute Size. For example, after a bind of 4 ints (Size 16), setting 2 here
    /// leaves Size at 16 and copies still move 16 bytes.
    /// </summary>
    public void SetHeight(int value)
    {
        this.State.Count = value;
    }
    /// <summary>
    /// Returns State.Offset from the last bind.
    /// </summary>
    public int GetDepth()
    {
        return this.State.Offset;
    }
    /// <summary>
    /// Writes State.Offset only.
    /// </summary>
    public void SetDepth(int value)
    {
        this.State.Offset = value;
    }
    /// <summary>
    /// Returns State.BitIndex. It is nonzero only after BindWithCount or this setter.
    /// </summary>
    public int GetIndex()
    {
        return this.State.BitIndex;
    }
    /// <summary>
    /// Writes State.BitIndex without changing the mode.
    /// </summary>
    public void SetIndex(int value)
    {
        this.State.BitIndex = value;
    }
    /// <summary>
    /// Returns State.Subindex, the element kind number, such as 6 for double.
    /// </summary>
    public int GetElementType()
    {
        return this.State.Subindex;
    }
    /// <summary>
    /// Does not recompute Size from PCDtSize, so Size stays at the width of the kind from the last
    /// bind.
    /// </summary>
    public void SetElementType(int value)
    {
        this.State.Subindex = value;
    }
    /// <summary>
    /// Returns State.Repeat, the value every copy method returns; 0 is the only value that allows
    /// copying.
    /// </summary>
    public int GetCode()
    {
        return this.State.Repeat;
    }
    /// <summary>
    /// Setting 0 turns copying on and any other value turns it off, for all CopyFrom, GetData and
    /// CopyStringFrom calls.
    /// </summary>
    public void SetCode(int value)
    {
        this.State.Repeat = value;
    }
    /// <summary>
    /// Returns State.Group; no bind in this class sets it.
    /// </summary>
    public int GetExtra()
    {
        return this.State.Group;
    }
    public void SetExtra(int value)
    {
        this.State.Group = value;
    }
    /// <summary>
    /// Returns State.Alignment; no bind in this class sets it.
    /// </summary>
    public int GetFlags()
    {
        return this.State.Alignment;
    }
    public void SetFlags(int value)
    {
        this.State.Alignment = value;
    }
    /// <summary>
    /// Formats the descriptor. When the text of State has a comma, the part before the first comma
    /// is passed to AccessContext.aje. If that succeeds, the resulting context's string is
    /// returned; otherwise the full text is.
    /// </summary>
    public override string ToString()
    {
        string text = this.State.ToString();
        // Only the text up to the first comma is used. A text with no comma is returned unchanged.
        int comma = text.IndexOf(',');
        if (comma == -1)
        {
            return text;
        }
        // If aje does not succeed, execution falls through and the unchanged State text is
        // returned.
        if (AccessContext.aje(text.Substring(0, comma), out AccessContext context))
        {
            return context.ToString();
        }
        return text;
    }
}
