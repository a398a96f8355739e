/*
 * Holds one field description in a shared AddressFormatter (area, byte offset, bit index, count,
 * number, an access-kind integer and the data kind) plus the bytes received for it, and copies
 * those bytes into caller variables and arrays. The Write, Store, Fill, Emit, Push, Pull, Pack,
 * Chunk, Tile and Mark methods all pass through ConfigureField, which also derives the field's
 * byte length into State.Tag from PCDtSize. Their array variants then set Status to 0 or -20
 * depending on whether the array holds count elements. Reads go through ReadInto, which copies
 * nothing until State.Sequence is 0 and both the destination and State.Data are at least State.Tag
 * bytes long. The working order is therefore: configure a field, set State.Sequence to 0
 * (SetResult does this) and State.Data, then read.
 */
using System;
internal class ByteCodec
{
    /// <summary>
    /// Shared description and payload of the current field. Every configure, read and accessor
    /// method works on this one instance, so each configure call overwrites the field described
    /// before it.
    /// </summary>
    internal AddressFormatter State;

    /// <summary>
    /// Outcome of the most recent Write/Store-style call: 0, or -20 when an array argument held
    /// fewer than count elements. WriteString leaves it unchanged, and no read method consults it.
    /// </summary>
    internal int Status;

    internal int Spare;

    /// <summary>
    /// State.Sequence starts at -1, so every read returns -1 without copying until the sequence is
    /// set to 0. Tag starts at 0, so no byte length is expected before a field is configured.
    /// </summary>
    public ByteCodec()
    {
        State = new AddressFormatter();
        State.Sequence = -1;
        Status = 0;
        State.Tag = 0;
    }

    /// <summary>
    /// Element width in bytes, indexed by the integer value of DataKind; ConfigureField multiplies
    /// it by the element count. For example, a data kind with value 3 and count 5 gives 4 * 5 = 20
    /// bytes. A DataKind value outside 0 to 9 makes the lookup throw IndexOutOfRangeException.
    /// </summary>
    internal static readonly int[] PCDtSize = new int[10] { 1, 2, 2, 4, 4, 4, 8, 1, 8, 8 };

    /// <summary>
    /// Widens each received byte to the char with the same code (0 to 255) and applies no text
    /// encoding. A multi-byte character sequence therefore comes out as one char per byte.
    /// </summary>
    private static string BytesToString(byte[] bytes)
    {
        int length = bytes.Length;
        // Only the first zero byte counts and everything after it is dropped; bytes 0x41 0x42 0x00
        // 0x43 yield a two-character string. Without any zero byte the whole array is used, and an
        // empty array gives an empty string.
        int terminator = Array.IndexOf(bytes, (byte)0);
        if (terminator >= 0)
        {
            length = terminator;
        }
        char[] chars = new char[length];
        for (int i = 0; i < length; i++)
        {
            chars[i] = (char)bytes[i];
        }
        return new string(chars);
    }

    /// <summary>
    /// Records a complete field description in State and derives State.Tag, the byte length that
    /// ReadInto later demands from both the destination and State.Data. Flags receives the data
    /// kind's integer value and Kind the access-kind number chosen by the calling wrapper. The
    /// parameter order here is count before bitIndex, while the public Write-style methods take
    /// bitIndex and number before count, so keep the two orders apart when adding callers.
    /// </summary>
    public void ConfigureField(char area, int byteOffset, int count, int bitIndex, int number, int kind, DataKind dataKind)
    {
        State.Area = area;
        State.Kind = kind;
        State.ByteOffset = byteOffset;
        State.Count = count;
        State.BitIndex = bitIndex;
        State.Number = number;
        State.Flags = (int)dataKind;
        // Byte length = element width for the data kind times count. For data kind value 6 (8
        // bytes) and count 3 this is 24. Changing Count or Flags later through SetLength or
        // SetCode does not recompute it.
        State.Tag = PCDtSize[(int)dataKind] * count;
    }

    /// <summary>
    /// Single funnel used by every wrapper below; it only forwards its arguments to ConfigureField.
    /// </summary>
    private void Configure(char area, int byteOffset, int count, int bitIndex, int number, int kind, DataKind dataKind)
    {
        this.ConfigureField(area, byteOffset, count, bitIndex, number, kind, dataKind);
    }

    /// <summary>
    /// The only wrapper that passes a caller-supplied number, and it always uses access kind 0. The
    /// ConfigureKindN wrappers below instead fix number to 0 and the access kind to N.
    /// </summary>
    private void ConfigureNumbered(char area, int byteOffset, int count, int bitIndex, int number, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, number, 0, dataKind);
    }

    private void ConfigureKind1(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 1, dataKind);
    }

    private void ConfigureKind2(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 2, dataKind);
    }

    private void ConfigureKind3(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 3, dataKind);
    }

    private void ConfigureKind4(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 4, dataKind);
    }

    private void ConfigureKind5(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 5, dataKind);
    }

    private void ConfigureKind6(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 6, dataKind);
    }

    /// <summary>
    /// The wrappers are not in kind order: 11 precedes 10 and 12, and the kind-9 wrapper sits
    /// further down beside WriteString.
    /// </summary>
    private void ConfigureKind11(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 11, dataKind);
    }

    private void ConfigureKind10(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 10, dataKind);
    }

    private void ConfigureKind12(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 12, dataKind);
    }

    private void ConfigureKind7(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 7, dataKind);
    }

    private void ConfigureKind8(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 8, dataKind);
    }

    /// <summary>
    /// Copies count bytes between raw addresses and handles overlapping ranges the way memmove
    /// does. When the source lies above the destination it copies front to back; when it lies
    /// below, it copies back to front. Either way no source byte is overwritten before it has been
    /// read. Equal addresses copy nothing, and a count of 0 exits the loops at once.
    /// </summary>
    internal unsafe void CopyMemory(void* source, void* destination, int count)
    {
        byte* ptr = (byte*)source;
        byte* ptr2 = (byte*)destination;
        if (ptr > ptr2)
        {
            for (; count != 0; count--)
            {
                *(ptr2++) = *(ptr++);
            }
            return;
        }

        if (ptr < ptr2)
        {
            // Both pointers start one past the end and are pre-decremented, which walks the ranges
            // backwards. With count 4, the first byte moved is at offset 3 and the last at offset
            // 0.
            ptr += count;
            ptr2 += count;
            for (; count != 0; count--)
            {
                *(--ptr2) = *(--ptr);
            }
        }
    }

    /// <summary>
    /// Shared body of every numeric read. The caller pins its variable or array and passes its size
    /// in bytes, and this method copies exactly State.Tag bytes from State.Data into it. The return
    /// value is the read status, which callers pass straight back.
    /// </summary>
    private unsafe int ReadInto(void* destination, int size)
    {
        // Any non-zero sequence, including the -1 set by the constructor, is returned unchanged.
        // Nothing is copied, so the caller's variable keeps its previous content.
        if (State.Sequence != 0)
        {
            return State.Sequence;
        }
        int length = State.Tag;
        byte[] data = State.Data;
        // Three conditions give -20: the destination is smaller than the field, no data is stored,
        // or the stored data is shorter than the field. A field with Tag 8 read into a short[3]
        // offers 6 bytes and fails, while a short[4] offers exactly 8 and succeeds. A destination
        // larger than Tag is accepted, and its bytes beyond Tag are left untouched.
        if (size < length || data == null || data.Length < length)
        {
            return -20;
        }

        // State.Data is pinned so the garbage collector cannot move it while CopyMemory works on
        // its raw address. Bytes land in their stored order with no byte swapping, so multi-byte
        // values are read with the machine's native byte order.
        fixed (byte* ptr = data)
        {
            this.CopyMemory(ptr, destination, length);
        }

        // The sequence was already checked to be 0, so a successful copy returns 0.
        return State.Sequence;
    }

    public unsafe int ReadByte(ref byte value)
    {
        // Pinning the ref argument keeps its address fixed for the raw copy. The single-value
        // forms offer exactly the size of their type, so they succeed only when Tag is no larger
        // than that size, for example a 1-byte field here.
        fixed (byte* ptr = &value)
            return ReadInto(ptr, 1);
    }

    /// <summary>
    /// Array forms offer the whole array, so the buffer must hold at least Tag bytes. A null buffer
    /// throws when its Length is read. An empty buffer pins as a null pointer and succeeds only if
    /// Tag is 0, in which case CopyMemory copies nothing.
    /// </summary>
    public unsafe int ReadByteArray(byte[] buffer)
    {
        fixed (byte* ptr = buffer)
        {
            return ReadInto(ptr, buffer.Length);
        }
    }

    public unsafe int ReadSByte(ref sbyte value)
    {
        fixed (sbyte* ptr = &value)
            return ReadInto(ptr, 1);
    }

    public unsafe int ReadSByteArray(sbyte[] buffer)
    {
        fixed (sbyte* ptr = buffer)
        {
            return ReadInto(ptr, buffer.Length);
        }
    }

    /// <summary>
    /// A .NET char is two bytes, so each char destination element counts as 2 bytes. The bytes are
    /// taken as raw UTF-16 code units, unlike ReadString, which widens one byte per char.
    /// </summary>
    public unsafe int ReadChar(ref char value)
    {
        fixed (char* ptr = &value)
            return ReadInto(ptr, 2);
    }

    public unsafe int ReadCharArray(char[] buffer)
    {
        fixed (char* ptr = buffer)
        {
            // The offered size is the element count times the element width: 10 chars offer 20
            // bytes, so a field of up to 20 bytes fits.
            return ReadInto(ptr, buffer.Length * 2);
        }
    }

    public unsafe int ReadInt16(ref short value)
    {
        fixed (short* ptr = &value)
            return ReadInto(ptr, 2);
    }

    public unsafe int ReadInt16Array(short[] buffer)
    {
        fixed (short* ptr = buffer)
        {
            return ReadInto(ptr, buffer.Length * 2);
        }
    }

    public unsafe int ReadUInt16(ref ushort value)
    {
        fixed (ushort* ptr = &value)
            return ReadInto(ptr, 2);
    }

    public unsafe int ReadUInt16Array(ushort[] buffer)
    {
        fixed (ushort* ptr = buffer)
        {
            return ReadInto(ptr, buffer.Length * 2);
        }
    }

    /// <summary>
    /// The int overloads follow the same pattern: one value offers 4 bytes and an array offers 4
    /// per element.
    /// </summary>
    public unsafe int GetData(ref int Buf)
    {
        fixed (int* ptr = &Buf)
            return ReadInto(ptr, 4);
    }

    public unsafe int GetData(int[] Buf)
    {
        fixed (int* ptr = Buf)
        {
            return ReadInto(ptr, Buf.Length * 4);
        }
    }

    public unsafe int ReadUInt32(ref uint value)
    {
        fixed (uint* ptr = &value)
            return ReadInto(ptr, 4);
    }

    public unsafe int ReadUInt32Array(uint[] buffer)
    {
        fixed (uint* ptr = buffer)
        {
            return ReadInto(ptr, buffer.Length * 4);
        }
    }

    /// <summary>
    /// The 64-bit forms offer 8 bytes per element. A single ulong therefore accepts only fields
    /// whose Tag is at most 8.
    /// </summary>
    public unsafe int ReadUInt64(ref ulong value)
    {
        fixed (ulong* ptr = &value)
            return ReadInto(ptr, 8);
    }

    public unsafe int ReadUInt64Array(ulong[] buffer)
    {
        fixed (ulong* ptr = buffer)
        {
            return ReadInto(ptr, buffer.Length * 8);
        }
    }

    public unsafe int ReadInt64(ref long value)
    {
        fixed (long* ptr = &value)
            return ReadInto(ptr, 8);
    }

    public unsafe int ReadInt64Array(long[] buffer)
    {
        fixed (long* ptr = buffer)
        {
            return ReadInto(ptr, buffer.Length * 8);
        }
    }

    public unsafe int ReadSingle(ref float value)
    {
        fixed (float* ptr = &value)
            return ReadInto(ptr, 4);
    }

    public unsafe int ReadSingleArray(float[] buffer)
    {
        fixed (float* ptr = buffer)
        {
            return ReadInto(ptr, buffer.Length * 4);
        }
    }

    /// <summary>
    /// Unlike the other reads, this one skips the Tag and destination-size checks. When the
    /// sequence is 0 it converts the whole of State.Data up to its first zero byte, so State.Data
    /// must be non-null at that point. Otherwise value keeps its previous content and the sequence
    /// is returned.
    /// </summary>
    public int ReadString(ref string value)
    {
        if (State.Sequence == 0)
        {
            value = BytesToString(State.Data);
        }

        return State.Sequence;
    }

    /// <summary>
    /// An 8-byte single read fits only a field of at most one 8-byte element. Count 2 of an 8-byte
    /// data kind (Tag 16) needs the array form with at least two elements.
    /// </summary>
    public unsafe int ReadDouble(ref double value)
    {
        fixed (double* ptr = &value)
            return ReadInto(ptr, 8);
    }

    public unsafe int ReadDoubleArray(double[] buffer)
    {
        fixed (double* ptr = buffer)
        {
            return ReadInto(ptr, buffer.Length * 8);
        }
    }

    /// <summary>
    /// Kind-0 family: records the field with the caller's number and access kind 0, then reports
    /// status. The single-value forms always set Status to 0.
    /// </summary>
    public int WriteByte(char area, int byteOffset, int bitIndex, int number, int count, ref byte value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Byte);
        Status = 0;
        return Status;
    }

    public int WriteByteArray(char area, int byteOffset, int bitIndex, int number, int count, byte[] value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Byte);
        // Array forms compare element counts, not bytes. A byte[] of length 3 with count 4 sets
        // Status to -20, while length 4 or more sets 0. The field is configured before the check,
        // so State already describes the new field even when -20 is returned.
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteSByte(char area, int byteOffset, int bitIndex, int number, int count, ref sbyte value)
    {
        // sbyte is configured with the same DataKind.Byte as byte. Further down, char is
        // configured with the same DataKind.Int as short.
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Byte);
        Status = 0;
        return Status;
    }

    public int WriteSByteArray(char area, int byteOffset, int bitIndex, int number, int count, sbyte[] value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Byte);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteChar(char area, int byteOffset, int bitIndex, int number, int count, ref char value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int WriteCharArray(char area, int byteOffset, int bitIndex, int number, int count, char[] value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteInt16(char area, int byteOffset, int bitIndex, int number, int count, ref short value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int WriteInt16Array(char area, int byteOffset, int bitIndex, int number, int count, short[] value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteUInt16(char area, int byteOffset, int bitIndex, int number, int count, ref ushort value)
    {
        // ushort maps to DataKind.Word rather than Int, and uint maps to DWord rather than DInt.
        // Flags therefore tells signed and unsigned fields of the same family apart.
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Word);
        Status = 0;
        return Status;
    }

    public int WriteUInt16Array(char area, int byteOffset, int bitIndex, int number, int count, ushort[] value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Word);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteInt32(char area, int byteOffset, int bitIndex, int number, int count, ref int value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.DInt);
        Status = 0;
        return Status;
    }

    public int WriteInt32Array(char area, int byteOffset, int bitIndex, int number, int count, int[] value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.DInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteUInt32(char area, int byteOffset, int bitIndex, int number, int count, ref uint value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.DWord);
        Status = 0;
        return Status;
    }

    public int WriteUInt32Array(char area, int byteOffset, int bitIndex, int number, int count, uint[] value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.DWord);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteSingle(char area, int byteOffset, int bitIndex, int number, int count, ref float value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int WriteSingleArray(char area, int byteOffset, int bitIndex, int number, int count, float[] value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteDouble(char area, int byteOffset, int bitIndex, int number, int count, ref double value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int WriteDoubleArray(char area, int byteOffset, int bitIndex, int number, int count, double[] value)
    {
        this.ConfigureNumbered(area, byteOffset, count, bitIndex, number, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Slot family: the same type-to-data-kind mapping as the kind-0 family, but with no number
    /// parameter. Number is fixed to 0 and the access kind to 1.
    /// </summary>
    public int WriteByteSlot(char area, int byteOffset, int bitIndex, int count, ref byte value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Byte);
        Status = 0;
        return Status;
    }

    public int WriteByteSlotArray(char area, int byteOffset, int bitIndex, int count, byte[] value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Byte);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteSByteSlot(char area, int byteOffset, int bitIndex, int count, ref sbyte value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Byte);
        Status = 0;
        return Status;
    }

    public int WriteSByteSlotArray(char area, int byteOffset, int bitIndex, int count, sbyte[] value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Byte);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteInt16Slot(char area, int byteOffset, int bitIndex, int count, ref short value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int WriteInt16SlotArray(char area, int byteOffset, int bitIndex, int count, short[] value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteCharSlot(char area, int byteOffset, int bitIndex, int count, ref char value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int WriteCharSlotArray(char area, int byteOffset, int bitIndex, int count, char[] value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteUInt16Slot(char area, int byteOffset, int bitIndex, int count, ref ushort value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Word);
        Status = 0;
        return Status;
    }

    public int WriteUInt16SlotArray(char area, int byteOffset, int bitIndex, int count, ushort[] value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Word);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteInt32Slot(char area, int byteOffset, int bitIndex, int count, ref int value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = 0;
        return Status;
    }

    public int WriteInt32SlotArray(char area, int byteOffset, int bitIndex, int count, int[] value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteUInt32Slot(char area, int byteOffset, int bitIndex, int count, ref uint value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = 0;
        return Status;
    }

    public int WriteUInt32SlotArray(char area, int byteOffset, int bitIndex, int count, uint[] value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteSingleSlot(char area, int byteOffset, int bitIndex, int count, ref float value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int WriteSingleSlotArray(char area, int byteOffset, int bitIndex, int count, float[] value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteDoubleSlot(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int WriteDoubleSlotArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        this.ConfigureKind1(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Store family: access kind 2 and no byte forms. The data kind still follows the element type:
    /// Int for short and char, Word for ushort, then DInt, DWord, Real and LReal.
    /// </summary>
    public int StoreInt16(char area, int byteOffset, int bitIndex, int count, ref short value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int StoreInt16Array(char area, int byteOffset, int bitIndex, int count, short[] value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int StoreChar(char area, int byteOffset, int bitIndex, int count, ref char value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int StoreCharArray(char area, int byteOffset, int bitIndex, int count, char[] value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int StoreUInt16(char area, int byteOffset, int bitIndex, int count, ref ushort value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.Word);
        Status = 0;
        return Status;
    }

    public int StoreUInt16Array(char area, int byteOffset, int bitIndex, int count, ushort[] value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.Word);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int StoreInt32(char area, int byteOffset, int bitIndex, int count, ref int value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = 0;
        return Status;
    }

    public int StoreInt32Array(char area, int byteOffset, int bitIndex, int count, int[] value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int StoreUInt32(char area, int byteOffset, int bitIndex, int count, ref uint value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = 0;
        return Status;
    }

    public int StoreUInt32Array(char area, int byteOffset, int bitIndex, int count, uint[] value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int StoreSingle(char area, int byteOffset, int bitIndex, int count, ref float value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int StoreSingleArray(char area, int byteOffset, int bitIndex, int count, float[] value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int StoreDouble(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int StoreDoubleArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        ConfigureKind2(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Fill family: access kind 3, with the same type set and data-kind mapping as the Store
    /// family.
    /// </summary>
    public int FillInt16(char area, int byteOffset, int bitIndex, int count, ref short value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int FillInt16Array(char area, int byteOffset, int bitIndex, int count, short[] value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int FillChar(char area, int byteOffset, int bitIndex, int count, ref char value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int FillCharArray(char area, int byteOffset, int bitIndex, int count, char[] value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int FillUInt16(char area, int byteOffset, int bitIndex, int count, ref ushort value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.Word);
        Status = 0;
        return Status;
    }

    public int FillUInt16Array(char area, int byteOffset, int bitIndex, int count, ushort[] value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.Word);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int FillInt32(char area, int byteOffset, int bitIndex, int count, ref int value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = 0;
        return Status;
    }

    public int FillInt32Array(char area, int byteOffset, int bitIndex, int count, int[] value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int FillUInt32(char area, int byteOffset, int bitIndex, int count, ref uint value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = 0;
        return Status;
    }

    public int FillUInt32Array(char area, int byteOffset, int bitIndex, int count, uint[] value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int FillSingle(char area, int byteOffset, int bitIndex, int count, ref float value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int FillSingleArray(char area, int byteOffset, int bitIndex, int count, float[] value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int FillDouble(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int FillDoubleArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        ConfigureKind3(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Access kind 4, offered only for int, uint, float and double.
    /// </summary>
    public int EmitInt32(char area, int byteOffset, int bitIndex, int count, ref int value)
    {
        ConfigureKind4(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = 0;
        return Status;
    }

    public int EmitInt32Array(char area, int byteOffset, int bitIndex, int count, int[] value)
    {
        ConfigureKind4(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int EmitUInt32(char area, int byteOffset, int bitIndex, int count, ref uint value)
    {
        ConfigureKind4(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = 0;
        return Status;
    }

    public int EmitUInt32Array(char area, int byteOffset, int bitIndex, int count, uint[] value)
    {
        ConfigureKind4(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int EmitSingle(char area, int byteOffset, int bitIndex, int count, ref float value)
    {
        ConfigureKind4(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int EmitSingleArray(char area, int byteOffset, int bitIndex, int count, float[] value)
    {
        ConfigureKind4(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int EmitDouble(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        ConfigureKind4(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int EmitDoubleArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        ConfigureKind4(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Access kind 5, offered for the same four types as the kind-4 group above.
    /// </summary>
    public int PushInt32(char area, int byteOffset, int bitIndex, int count, ref int value)
    {
        ConfigureKind5(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = 0;
        return Status;
    }

    public int PushInt32Array(char area, int byteOffset, int bitIndex, int count, int[] value)
    {
        ConfigureKind5(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int PushUInt32(char area, int byteOffset, int bitIndex, int count, ref uint value)
    {
        ConfigureKind5(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = 0;
        return Status;
    }

    public int PushUInt32Array(char area, int byteOffset, int bitIndex, int count, uint[] value)
    {
        ConfigureKind5(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int PushSingle(char area, int byteOffset, int bitIndex, int count, ref float value)
    {
        ConfigureKind5(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int PushSingleArray(char area, int byteOffset, int bitIndex, int count, float[] value)
    {
        ConfigureKind5(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int PushDouble(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        ConfigureKind5(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int PushDoubleArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        ConfigureKind5(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// 64-bit integers use their own access kinds: long is configured with kind 10 and
    /// DataKind.LInt, ulong with kind 11 and DataKind.ULInt.
    /// </summary>
    public int WriteInt64(char area, int byteOffset, int bitIndex, int count, ref long value)
    {
        ConfigureKind10(area, byteOffset, count, bitIndex, DataKind.LInt);
        Status = 0;
        return Status;
    }

    public int WriteInt64Array(char area, int byteOffset, int bitIndex, int count, long[] value)
    {
        ConfigureKind10(area, byteOffset, count, bitIndex, DataKind.LInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int WriteUInt64(char area, int byteOffset, int bitIndex, int count, ref ulong value)
    {
        ConfigureKind11(area, byteOffset, count, bitIndex, DataKind.ULInt);
        Status = 0;
        return Status;
    }

    public int WriteUInt64Array(char area, int byteOffset, int bitIndex, int count, ulong[] value)
    {
        ConfigureKind11(area, byteOffset, count, bitIndex, DataKind.ULInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Kind 10 is shared: float and double here reuse the access kind of WriteInt64 with their own
    /// data kinds. Kind alone therefore does not identify the element type; Flags does.
    /// </summary>
    public int PullSingle(char area, int byteOffset, int bitIndex, int count, ref float value)
    {
        ConfigureKind10(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int PullSingleArray(char area, int byteOffset, int bitIndex, int count, float[] value)
    {
        ConfigureKind10(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int PullDouble(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        ConfigureKind10(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int PullDoubleArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        ConfigureKind10(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Access kind 6 is offered only for float and double.
    /// </summary>
    public int PackSingle(char area, int byteOffset, int bitIndex, int count, ref float value)
    {
        ConfigureKind6(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int PackSingleArray(char area, int byteOffset, int bitIndex, int count, float[] value)
    {
        ConfigureKind6(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int PackDouble(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        ConfigureKind6(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int PackDoubleArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        ConfigureKind6(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Access kind 12, offered only for double.
    /// </summary>
    public int ChunkDouble(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        ConfigureKind12(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int ChunkDoubleArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        ConfigureKind12(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Access kind 9 is used only by WriteString.
    /// </summary>
    private void ConfigureKind9(char area, int byteOffset, int count, int bitIndex, DataKind dataKind)
    {
        Configure(area, byteOffset, count, bitIndex, 0, 9, dataKind);
    }

    /// <summary>
    /// Configures a string field with one element more than count: count 10 becomes 11 elements, so
    /// Tag is PCDtSize of the String kind times 11. It returns 0 without touching Status, so
    /// GetStatus still reports the previous call's outcome.
    /// </summary>
    public int WriteString(char area, int byteOffset, int bitIndex, int count, ref string value)
    {
        ConfigureKind9(area, byteOffset, count + 1, bitIndex, DataKind.String);
        return 0;
    }

    /// <summary>
    /// Kind-7 group: int and uint here, float in ChunkSingle and double in TileDouble all share
    /// access kind 7. ChunkDouble uses 12 and PullSingle uses 10, so a method-name prefix does not
    /// determine the kind.
    /// </summary>
    public int PullInt32(char area, int byteOffset, int bitIndex, int count, ref int value)
    {
        ConfigureKind7(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = 0;
        return Status;
    }

    public int PullInt32Array(char area, int byteOffset, int bitIndex, int count, int[] value)
    {
        ConfigureKind7(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int PullUInt32(char area, int byteOffset, int bitIndex, int count, ref uint value)
    {
        ConfigureKind7(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = 0;
        return Status;
    }

    public int PullUInt32Array(char area, int byteOffset, int bitIndex, int count, uint[] value)
    {
        ConfigureKind7(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int ChunkSingle(char area, int byteOffset, int bitIndex, int count, ref float value)
    {
        ConfigureKind7(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int ChunkSingleArray(char area, int byteOffset, int bitIndex, int count, float[] value)
    {
        ConfigureKind7(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int TileDouble(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        ConfigureKind7(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int TileDoubleArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        ConfigureKind7(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Kind-8 group: covers short, char, ushort, int, uint, float (TileSingle) and double
    /// (MarkDouble). EmitInt32 above uses kind 4 despite the shared prefix.
    /// </summary>
    public int EmitInt16(char area, int byteOffset, int bitIndex, int count, ref short value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int EmitInt16Array(char area, int byteOffset, int bitIndex, int count, short[] value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int EmitChar(char area, int byteOffset, int bitIndex, int count, ref char value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = 0;
        return Status;
    }

    public int EmitCharArray(char area, int byteOffset, int bitIndex, int count, char[] value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.Int);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int EmitUInt16(char area, int byteOffset, int bitIndex, int count, ref ushort value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.Word);
        Status = 0;
        return Status;
    }

    public int EmitUInt16Array(char area, int byteOffset, int bitIndex, int count, ushort[] value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.Word);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int PackInt32(char area, int byteOffset, int bitIndex, int count, ref int value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = 0;
        return Status;
    }

    public int PackInt32Array(char area, int byteOffset, int bitIndex, int count, int[] value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.DInt);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int PackUInt32(char area, int byteOffset, int bitIndex, int count, ref uint value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = 0;
        return Status;
    }

    public int PackUInt32Array(char area, int byteOffset, int bitIndex, int count, uint[] value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.DWord);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int TileSingle(char area, int byteOffset, int bitIndex, int count, ref float value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = 0;
        return Status;
    }

    public int TileSingleArray(char area, int byteOffset, int bitIndex, int count, float[] value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.Real);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    public int MarkDouble(char area, int byteOffset, int bitIndex, int count, ref double value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = 0;
        return Status;
    }

    public int MarkDoubleArray(char area, int byteOffset, int bitIndex, int count, double[] value)
    {
        ConfigureKind8(area, byteOffset, count, bitIndex, DataKind.LReal);
        Status = ((value.GetLength(0) >= count) ? 0 : (-20));
        return Status;
    }

    /// <summary>
    /// Callers can overwrite Status through SetStatus; the read methods report State.Sequence
    /// instead.
    /// </summary>
    public int GetStatus()
    {
        return Status;
    }

    public void SetStatus(int value)
    {
        Status = value;
    }

    /// <summary>
    /// Accessor names differ from the State members they expose. Mode is State.Area (the area
    /// char's code as set by ConfigureField), Flags is State.Kind, Kind is State.BitIndex, Code is
    /// State.Flags (the data kind value), Result is State.Sequence, Limit is State.Identifier and
    /// Mask is State.Extension.
    /// </summary>
    public int GetMode()
    {
        return State.Area;
    }

    public void SetMode(int value)
    {
        State.Area = value;
    }

    public int GetFlags()
    {
        return State.Kind;
    }

    public void SetFlags(int value)
    {
        State.Kind = value;
    }

    public int GetOffset()
    {
        return State.ByteOffset;
    }

    public void SetOffset(int value)
    {
        State.ByteOffset = value;
    }

    /// <summary>
    /// Length is the element count, not bytes. SetLength does not recompute State.Tag, so reads
    /// keep checking against the byte length from the last configure call.
    /// </summary>
    public int GetLength()
    {
        return State.Count;
    }

    public void SetLength(int value)
    {
        State.Count = value;
    }

    public int GetKind()
    {
        return State.BitIndex;
    }

    public void SetKind(int value)
    {
        State.BitIndex = value;
    }

    public int GetIndex()
    {
        return State.Number;
    }

    public void SetIndex(int value)
    {
        State.Number = value;
    }

    public int GetCode()
    {
        return State.Flags;
    }

    /// <summary>
    /// Changing the data kind here leaves Tag at the byte length derived from the previous data
    /// kind and count.
    /// </summary>
    public void SetCode(int value)
    {
        State.Flags = value;
    }

    public int GetResult()
    {
        return State.Sequence;
    }

    /// <summary>
    /// Setting 0 is what lets ReadInto and ReadString copy data. Any other value becomes the return
    /// of every read until it is changed.
    /// </summary>
    public void SetResult(int value)
    {
        State.Sequence = value;
    }

    /// <summary>
    /// No method in this class besides SetLimit and SetMask assigns State.Identifier or
    /// State.Extension; configuring a field leaves both as they were.
    /// </summary>
    public int GetLimit()
    {
        return State.Identifier;
    }

    public void SetLimit(int value)
    {
        State.Identifier = value;
    }

    public int GetMask()
    {
        return State.Extension;
    }

    public void SetMask(int value)
    {
        State.Extension = value;
    }

    /// <summary>
    /// Builds its text from State. When that text contains a comma, only the part before the first
    /// comma is tried as a PlcAddress2. If it parses, the address's own rendering replaces the
    /// whole text, so everything after the comma is dropped. A text without a comma, or a prefix
    /// that does not parse, is returned unchanged; for text "p,q" the result is the rendering of
    /// "p" if it parses, otherwise "p,q".
    /// </summary>
    public override string ToString()
    {
        string text = State.ToString();
        int comma = text.IndexOf(',');
        if (comma == -1)
        {
            return text;
        }

        if (PlcAddress2.TryParse(text.Substring(0, comma), out var address))
        {
            return address.ToString();
        }

        return text;
    }
}
