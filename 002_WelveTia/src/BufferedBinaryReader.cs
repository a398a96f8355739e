/*
 * Reads PLC-typed values (bits, integers, floating-point numbers, strings, dates and times) from a
 * stream. It works in one of two modes: it seeks and reads through the stream, or, when the stream
 * is a non-empty MemoryStream with an exposed buffer, it indexes that stream's internal array
 * directly. ReadValue dispatches on an Address2's data type and array flag to the offset-taking
 * "At" readers. In stream mode each "At" reader seeks from the beginning and calls the matching
 * sequential reader; in buffer mode it decodes straight from the array. Multi-byte values are
 * decoded by NetworkByteCodec from an array and offset, with element widths taken from
 * Address2.GetTypeSize or fixed at 8 bytes. The bit cursor _bitIndex is shared by the boolean
 * readers, and most other readers reset it to -1.
 */
using System;
using System.Diagnostics;
using System.IO;

/// <summary>
/// Binary reader for PLC data which reads directly from the buffer of a memory stream when one is available.
/// </summary>
internal sealed class BufferedBinaryReader : BinaryReader
{
    /// <summary>
    /// Bit cursor for the boolean readers. A value of -1 means no bit sequence is in progress, so
    /// ReadBoolean starts at bit 0. Values of 8 or more point into later bytes: bitIndex / 8 bytes
    /// ahead, at bit bitIndex % 8. Bit 0 is the least significant bit, because every mask is built
    /// as 1 &lt;&lt; bit.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _bitIndex;
    /// <summary>
    /// The memory stream's internal array, or null for stream mode. Every reader branches on this
    /// null check. In buffer mode, offsets index the array from element 0, the same origin the
    /// stream path gets by seeking from SeekOrigin.Begin.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] _buffer;

    /// <summary>
    /// Starts the cursor at -1 and chooses the mode once. The array reference captured here is the
    /// only one ever used, so later readers see the array the stream held at construction time.
    /// </summary>
    public BufferedBinaryReader(Stream stream) : base(stream)
    {
        _bitIndex = -1;
        // The as-cast yields null for any stream that is not a MemoryStream, which selects stream
        // mode for it.
        MemoryStream memoryStream = stream as MemoryStream;
        // GetBuffer returns the whole internal array, which can be longer than the stream's data,
        // so offsets are not limited to the stream length in buffer mode. An empty memory stream is
        // read through the stream, as a writer on the same stream grows it into a new array.
        try
        {
            _buffer = memoryStream != null && memoryStream.Length > 0
                ? memoryStream.GetBuffer() : null;
        }
        catch (UnauthorizedAccessException)
        {
            // A memory stream whose buffer is not exposed is read through the stream instead.
            _buffer = null;
        }
    }

    #region Value

    /// <summary>
    /// Reads the value described by the address.
    /// </summary>
    public object ReadValue(Address2 address)
    {
        // The address offset supplies an absolute byte number, and for Bool also a bit number;
        // both are measured from the start of the data, not from the current position.
        int byteOffset = address.GetOffset().GetByteNumber();
        // Stays null for any data type the switch does not list, so callers get null rather than
        // an exception for such types.
        object value = null;
        switch (address.GetDataType())
        {
            // Example: byte 4, bit 2 tests mask 4 in byte 4. A bit array starting there runs
            // through bit 7 and then continues at bit 0 of byte 5.
            case DataType.Bool:
                {
                    int bitOffset = address.GetOffset().GetBitNumber();
                    // IsArray chooses between one value and an array of GetCount elements; every
                    // case below follows this same pattern.
                    if (address.IsArray())
                        value = ReadBooleansAt(byteOffset, bitOffset, address.GetCount());
                    else
                        value = ReadBitAt(byteOffset, bitOffset);
                    break;
                }
            case DataType.Byte:
                if (address.IsArray())
                    value = ReadByteArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadByteAt(byteOffset);
                break;
            case DataType.Char:
                if (address.IsArray())
                    value = ReadCharArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadCharAt(byteOffset);
                break;
            case DataType.Int:
                if (address.IsArray())
                    value = ReadInt16ArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadInt16At(byteOffset);
                break;
            case DataType.DInt:
                if (address.IsArray())
                    value = ReadInt32ArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadInt32At(byteOffset);
                break;
            case DataType.LInt:
                if (address.IsArray())
                    value = ReadInt64ArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadInt64At(byteOffset);
                break;
            case DataType.Word:
                if (address.IsArray())
                    value = ReadUInt16ArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadUInt16At(byteOffset);
                break;
            case DataType.DWord:
                if (address.IsArray())
                    value = ReadUInt32ArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadUInt32At(byteOffset);
                break;
            case DataType.LWord:
                if (address.IsArray())
                    value = ReadUInt64ArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadUInt64At(byteOffset);
                break;
            case DataType.Real:
                if (address.IsArray())
                    value = ReadSingleArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadSingleAt(byteOffset);
                break;
            case DataType.LReal:
                if (address.IsArray())
                    value = ReadDoubleArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadDoubleAt(byteOffset);
                break;
            // Double is read as the Real-sized single-precision value and then widened. It
            // therefore covers the same bytes as Real, not the 8 bytes that LReal reads through
            // ReadDoubleAt.
            case DataType.Double:
                if (address.IsArray())
                {
                    float[] singles = ReadSingleArrayAt(byteOffset, address.GetCount());
                    // Widening float to double is exact, so results keep only the float's
                    // precision; for example, 0.1f becomes 0.100000001490116 rather than 0.1.
                    value = Array.ConvertAll<float, double>(singles, item => (double)item);
                }
                else
                {
                    value = (double)ReadSingleAt(byteOffset);
                }
                break;
            // Elements of a string array are variable-width and sit back to back, so
            // ReadStringArrayAt walks them one by one instead of using a fixed stride.
            case DataType.String:
                if (address.IsArray())
                    value = ReadStringArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadStringAt(byteOffset);
                break;
            case DataType.Date:
                if (address.IsArray())
                    value = ReadDateArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadDateAt(byteOffset);
                break;
            case DataType.DateTime:
                if (address.IsArray())
                    value = ReadDateTimeArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadDateTimeAt(byteOffset);
                break;
            case DataType.Time:
                if (address.IsArray())
                    value = ReadTimeArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadTimeAt(byteOffset);
                break;
            case DataType.TimeOfDay:
                if (address.IsArray())
                    value = ReadTimeOfDayArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadTimeOfDayAt(byteOffset);
                break;
            case DataType.S5Time:
                if (address.IsArray())
                    value = ReadS5TimeArrayAt(byteOffset, address.GetCount());
                else
                    value = ReadS5TimeAt(byteOffset);
                break;
        }
        return value;
    }

    #endregion

    #region Boolean

    /// <summary>
    /// Reads one bit through the stream in both modes and advances the cursor; the stream position
    /// moves past a byte only after its bit 7 is read. Trace: with the cursor at 6 and the position
    /// at 4, the call reads bit 6 of byte 4, steps back to 4, and sets the cursor to 7. The next
    /// call reads bit 7, leaves the position at 5, and wraps the cursor to 0. The call after that
    /// reads bit 0 of byte 5.
    /// </summary>
    public override bool ReadBoolean()
    {
        // A cursor of -1 starts on bit 0 of the byte at the current position; whole bytes ahead of
        // the cursor are skipped, and the stream steps back over the byte until its last bit is
        // read so the position stays on it.
        if (_bitIndex == -1)
            _bitIndex = 0;
        // A cursor of 10 seeks 1 byte ahead and then reads bit 2 of that byte. This forward seek
        // requires a seekable stream.
        if (_bitIndex >= 8)
            BaseStream.Seek(_bitIndex / 8, SeekOrigin.Current);
        _bitIndex %= 8;
        int read = BaseStream.ReadByte();
        // ReadByte returns -1 at the end of the stream; that becomes an EndOfStreamException
        // rather than a false bit.
        if (read == -1)
            throw new EndOfStreamException();
        byte value = (byte)read;
        // The step back keeps the position on the same byte so the next call rereads it for the
        // following bit. It is skipped at bit 7, so the position moves on to the next byte, and it
        // is also skipped when the stream cannot seek.
        if (_bitIndex < 7 && BaseStream.CanSeek)
            BaseStream.Seek(-1, SeekOrigin.Current);

        // The cursor holds the next bit to read.
        int mask = 1 << _bitIndex;
        // Wraps from 7 to 0, which pairs with the skipped step back at bit 7, so the next bit
        // comes from bit 0 of the following byte.
        _bitIndex = (_bitIndex + 1) % 8;
        return (value & mask) == mask;
    }

    /// <summary>
    /// Reads one bit at an absolute byte and bit offset; bit offsets of 8 or more reach into later
    /// bytes. Example (3, 10) reads bit 2 of byte 4 in both modes. The stream path seeks to 3 and
    /// lets ReadBoolean skip 1 byte; the buffer path indexes 3 + 10 / 8 = 4 with mask 1 &lt;&lt; 2
    /// = 4.
    /// </summary>
    public bool ReadBitAt(int byteOffset, int bitOffset)
    {
        bool result;
        // The cursor has to be set before the stream path runs; otherwise ReadBoolean would treat
        // -1 as bit 0 or continue from an earlier call's cursor.
        _bitIndex = bitOffset;
        if (_buffer == null)
        {
            BaseStream.Seek(byteOffset, SeekOrigin.Begin);
            result = ReadBoolean();
        }
        else
        {
            byte value = _buffer[byteOffset + _bitIndex / 8];
            // Because % binds tighter than << and the increment is postfix, the mask uses the old
            // cursor value and the cursor is left one past the bit read.
            int mask = 1 << _bitIndex++ % 8;
            result = (value & mask) == mask;
        }
        return result;
    }

    /// <summary>
    /// Reads count consecutive bits from the current cursor and position, crossing into the next
    /// byte after bit 7. A count of 0 gives an empty array, and a negative count throws
    /// OverflowException at the allocation.
    /// </summary>
    public bool[] ReadBooleans(int count)
    {
        bool[] result = new bool[count];
        for (int i = 0; i < count; i++)
            result[i] = ReadBoolean();
        return result;
    }

    /// <summary>
    /// Example: byte offset 10, bit offset 6 and count 4 return bits 6 and 7 of byte 10, then bits
    /// 0 and 1 of byte 11.
    /// </summary>
    public bool[] ReadBooleansAt(int byteOffset, int bitOffset, int count)
    {
        bool[] result;
        _bitIndex = bitOffset;
        if (_buffer == null)
        {
            BaseStream.Seek(byteOffset, SeekOrigin.Begin);
            result = ReadBooleans(count);
        }
        else
        {
            result = new bool[count];
            int index = 0;
            // The end is counted in absolute bits from byteOffset, so the byte index is recomputed
            // for each bit as _bitIndex / 8.
            int end = _bitIndex + count;
            while (_bitIndex < end)
            {
                int mask = 1 << _bitIndex % 8;
                result[index++] = (_buffer[byteOffset + _bitIndex / 8] & mask) == mask;
                // After the loop the cursor equals bitOffset + count rather than -1.
                _bitIndex++;
            }
        }
        return result;
    }

    #endregion

    #region Byte

    /// <summary>
    /// In buffer mode this takes the byte at the stream's position from the array without calling
    /// the stream, and a position past the array throws IndexOutOfRangeException. In stream mode,
    /// base ReadByte throws EndOfStreamException at the end of the stream.
    /// </summary>
    public override byte ReadByte()
    {
        byte result;
        if (_buffer == null)
            result = base.ReadByte();
        else
            result = _buffer[(int)BaseStream.Position];
        // Resetting the cursor ends any bit sequence, so a following ReadBoolean starts at bit 0
        // of the byte at the current position.
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute: the stream path seeks from the beginning and the buffer path indexes
    /// the array at the offset itself.
    /// </summary>
    public byte ReadByteAt(int offset)
    {
        byte result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadByte();
        }
        else
        {
            result = _buffer[offset];
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Also serves every ReadBytes call through the override near the end of the class, so all
    /// stream-mode multi-byte readers get their raw bytes here. On the stream path the result can
    /// be shorter than count at the end of the stream, because base ReadBytes returns whatever was
    /// available. The buffer path returns exactly count bytes, or throws ArgumentException from
    /// Array.Copy when the range runs past the array.
    /// </summary>
    public byte[] ReadByteArray(int count)
    {
        byte[] result;
        if (_buffer == null)
        {
            result = base.ReadBytes(count);
        }
        else
        {
            result = new byte[count];
            Array.Copy(_buffer, (int)BaseStream.Position, result, 0, count);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stream path reaches ReadByteArray through the ReadBytes override; the buffer path copies
    /// count bytes starting at the absolute offset.
    /// </summary>
    public byte[] ReadByteArrayAt(int offset, int count)
    {
        byte[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadBytes(count);
        }
        else
        {
            result = new byte[count];
            Array.Copy(_buffer, offset, result, 0, count);
        }
        return result;
    }

    #endregion

    #region Char

    /// <summary>
    /// Maps one byte to one char by value, so bytes 0 to 255 become code points U+0000 to U+00FF
    /// and the reader's encoding is never used; for example, byte 0x41 gives 'A'.
    /// </summary>
    public override char ReadChar()
    {
        char result;
        if (_buffer == null)
            result = (char)base.ReadByte();
        else
            result = (char)_buffer[(int)BaseStream.Position];
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stream path seeks from the beginning and reuses ReadChar, so both modes apply the same
    /// byte-to-char mapping at the absolute offset.
    /// </summary>
    public char ReadCharAt(int offset)
    {
        char result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadChar();
        }
        else
        {
            result = (char)_buffer[offset];
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Uses the same one-byte-per-char mapping. On the stream path a short read at the end of the
    /// stream yields fewer chars than count.
    /// </summary>
    public char[] ReadCharArray(int count)
    {
        char[] result;
        if (_buffer == null)
        {
            result = Array.ConvertAll<byte, char>(base.ReadBytes(count), item => (char)item);
        }
        else
        {
            byte[] bytes = new byte[count];
            Array.Copy(_buffer, (int)BaseStream.Position, bytes, 0, count);
            result = Array.ConvertAll<byte, char>(bytes, item => (char)item);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// ReadChars is overridden to call ReadCharArray, so the stream path here also maps one byte to
    /// one char.
    /// </summary>
    public char[] ReadCharArrayAt(int offset, int count)
    {
        char[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadChars(count);
        }
        else
        {
            byte[] bytes = new byte[count];
            Array.Copy(_buffer, offset, bytes, 0, count);
            result = Array.ConvertAll<byte, char>(bytes, item => (char)item);
        }
        return result;
    }

    #endregion

    #region Date

    /// <summary>
    /// The Date width comes from Address2.GetTypeSize(DataType.Date), and
    /// NetworkByteCodec.ReadShortDate turns those bytes into a DateTime. The buffer path decodes at
    /// the stream's position.
    /// </summary>
    public DateTime ReadDate()
    {
        DateTime result;
        if (_buffer == null)
        {
            int size = Address2.GetTypeSize(DataType.Date);
            result = NetworkByteCodec.ReadShortDate(ReadBytes(size), 0);
        }
        else
        {
            result = NetworkByteCodec.ReadShortDate(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    public DateTime ReadDateAt(int offset)
    {
        DateTime result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadDate();
        }
        else
        {
            result = NetworkByteCodec.ReadShortDate(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Elements are stored back to back at the Date width. The stream path calls ReadDate once per
    /// element, each call consuming one width of bytes.
    /// </summary>
    public DateTime[] ReadDateArray(int count)
    {
        DateTime[] result = new DateTime[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadDate();
        }
        else
        {
            // Each element is read at position + i * size; for example, with a size of 2 and a
            // position of 100, element 3 starts at byte 106.
            int position = (int)BaseStream.Position;
            int size = Address2.GetTypeSize(DataType.Date);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadShortDate(_buffer, position + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute. The stream path seeks from the beginning and delegates to
    /// ReadDateArray; the buffer path applies the same stride from the offset.
    /// </summary>
    public DateTime[] ReadDateArrayAt(int offset, int count)
    {
        DateTime[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadDateArray(count);
        }
        else
        {
            result = new DateTime[count];
            int size = Address2.GetTypeSize(DataType.Date);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadShortDate(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region DateTime

    /// <summary>
    /// DateTime values are a fixed 8 bytes wide, not a width looked up through GetTypeSize.
    /// </summary>
    public DateTime ReadDateTime()
    {
        DateTime result;
        if (_buffer == null)
            result = NetworkByteCodec.ReadDateTime(ReadBytes(8), 0);
        else
            result = NetworkByteCodec.ReadDateTime(_buffer, (int)BaseStream.Position);
        _bitIndex = -1;
        return result;
    }

    public DateTime ReadDateTimeAt(int offset)
    {
        DateTime result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadDateTime();
        }
        else
        {
            result = NetworkByteCodec.ReadDateTime(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The array stride is the same fixed 8 bytes, so element i starts 8 * i bytes after the
    /// position.
    /// </summary>
    public DateTime[] ReadDateTimeArray(int count)
    {
        DateTime[] result = new DateTime[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadDateTime();
        }
        else
        {
            int position = (int)BaseStream.Position;
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadDateTime(_buffer, position + i * 8);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute, and element i is decoded at offset + 8 * i; for example, offset 16
    /// puts element 2 at byte 32.
    /// </summary>
    public DateTime[] ReadDateTimeArrayAt(int offset, int count)
    {
        DateTime[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadDateTimeArray(count);
        }
        else
        {
            result = new DateTime[count];
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadDateTime(_buffer, offset + i * 8);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region Decimal

    /// <summary>
    /// Decimal values are read as 8-byte doubles and then converted. new decimal(double) keeps at
    /// most 15 significant digits and throws OverflowException for NaN, infinities, or magnitudes
    /// outside decimal's range.
    /// </summary>
    public override decimal ReadDecimal()
    {
        return new decimal(ReadDouble());
    }

    /// <summary>
    /// Reads the double at the absolute offset and converts it, so the same precision limit and
    /// OverflowException cases apply.
    /// </summary>
    public decimal ReadDecimalAt(int offset)
    {
        return new decimal(ReadDoubleAt(offset));
    }

    /// <summary>
    /// Converts each element of the double array, so a single NaN or infinite element makes the
    /// whole call throw.
    /// </summary>
    public decimal[] ReadDecimalArray(int count)
    {
        return Array.ConvertAll<double, decimal>(ReadDoubleArray(count), item => new decimal(item));
    }

    /// <summary>
    /// Reads doubles from the absolute offset with an 8-byte stride, then converts each one to
    /// decimal.
    /// </summary>
    public decimal[] ReadDecimalArrayAt(int offset, int count)
    {
        return Array.ConvertAll<double, decimal>(ReadDoubleArrayAt(offset, count), item => new decimal(item));
    }

    #endregion

    #region Double

    /// <summary>
    /// LReal-style values are 8 bytes wide. The stream path fetches them through the ReadBytes
    /// override, and the buffer path decodes at the stream's position.
    /// </summary>
    public override double ReadDouble()
    {
        double result;
        if (_buffer == null)
            result = NetworkByteCodec.ReadDouble(ReadBytes(8), 0);
        else
            result = NetworkByteCodec.ReadDouble(_buffer, (int)BaseStream.Position);
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute: the stream path seeks from the beginning and reuses ReadDouble.
    /// </summary>
    public double ReadDoubleAt(int offset)
    {
        double result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadDouble();
        }
        else
        {
            result = NetworkByteCodec.ReadDouble(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stream path reads element by element; the buffer path decodes element i at position + 8
    /// * i.
    /// </summary>
    public double[] ReadDoubleArray(int count)
    {
        double[] result = new double[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadDouble();
        }
        else
        {
            int position = (int)BaseStream.Position;
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadDouble(_buffer, position + i * 8);
        }
        _bitIndex = -1;
        return result;
    }

    public double[] ReadDoubleArrayAt(int offset, int count)
    {
        double[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadDoubleArray(count);
        }
        else
        {
            result = new double[count];
            // Elements are stepped by 8 bytes, as ReadDoubleArray on the stream path steps 8 bytes
            // per element via ReadDouble.
            int size = 8;
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadDouble(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region Int16

    /// <summary>
    /// The Int width comes from GetTypeSize(DataType.Int) and is decoded as a short. The same
    /// lookup sets the stride in the Int16 array readers.
    /// </summary>
    public override short ReadInt16()
    {
        short result;
        if (_buffer == null)
        {
            int size = Address2.GetTypeSize(DataType.Int);
            result = NetworkByteCodec.ReadInt16(ReadBytes(size), 0);
        }
        else
        {
            result = NetworkByteCodec.ReadInt16(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute. The stream path seeks and reuses ReadInt16, and the buffer path
    /// decodes at the offset directly.
    /// </summary>
    public short ReadInt16At(int offset)
    {
        short result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadInt16();
        }
        else
        {
            result = NetworkByteCodec.ReadInt16(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stride equals the Int width, so element i sits i widths after the position.
    /// </summary>
    public short[] ReadInt16Array(int count)
    {
        short[] result = new short[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadInt16();
        }
        else
        {
            int position = (int)BaseStream.Position;
            int size = Address2.GetTypeSize(DataType.Int);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadInt16(_buffer, position + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// With an Int width of 2, for example, offset 10 and count 3 decode bytes 10, 12 and 14.
    /// </summary>
    public short[] ReadInt16ArrayAt(int offset, int count)
    {
        short[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadInt16Array(count);
        }
        else
        {
            result = new short[count];
            int size = Address2.GetTypeSize(DataType.Int);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadInt16(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region Int32

    /// <summary>
    /// The DInt width comes from GetTypeSize(DataType.DInt) and is decoded as an int.
    /// </summary>
    public override int ReadInt32()
    {
        int result;
        if (_buffer == null)
        {
            int size = Address2.GetTypeSize(DataType.DInt);
            result = NetworkByteCodec.ReadInt32(ReadBytes(size), 0);
        }
        else
        {
            result = NetworkByteCodec.ReadInt32(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute in both modes, so the current position does not affect where the
    /// value is read.
    /// </summary>
    public int ReadInt32At(int offset)
    {
        int result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadInt32();
        }
        else
        {
            result = NetworkByteCodec.ReadInt32(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stream path reads element by element; the buffer path strides by the DInt width from the
    /// position.
    /// </summary>
    public int[] ReadInt32Array(int count)
    {
        int[] result = new int[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadInt32();
        }
        else
        {
            int position = (int)BaseStream.Position;
            int size = Address2.GetTypeSize(DataType.DInt);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadInt32(_buffer, position + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Element i starts at offset + i * size, where size is the DInt width.
    /// </summary>
    public int[] ReadInt32ArrayAt(int offset, int count)
    {
        int[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadInt32Array(count);
        }
        else
        {
            result = new int[count];
            int size = Address2.GetTypeSize(DataType.DInt);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadInt32(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region Int64

    /// <summary>
    /// LInt values are a fixed 8 bytes wide and decoded as a long.
    /// </summary>
    public override long ReadInt64()
    {
        long result;
        if (_buffer == null)
            result = NetworkByteCodec.ReadInt64(ReadBytes(8), 0);
        else
            result = NetworkByteCodec.ReadInt64(_buffer, (int)BaseStream.Position);
        _bitIndex = -1;
        return result;
    }

    public long ReadInt64At(int offset)
    {
        long result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadInt64();
        }
        else
        {
            result = NetworkByteCodec.ReadInt64(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The buffer path decodes element i at position + 8 * i, matching the 8 bytes per element the
    /// stream path consumes.
    /// </summary>
    public long[] ReadInt64Array(int count)
    {
        long[] result = new long[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadInt64();
        }
        else
        {
            int position = (int)BaseStream.Position;
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadInt64(_buffer, position + i * 8);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Element i is read at offset + 8 * i; for example, offset 0 and count 2 decode bytes 0 and 8.
    /// </summary>
    public long[] ReadInt64ArrayAt(int offset, int count)
    {
        long[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadInt64Array(count);
        }
        else
        {
            result = new long[count];
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadInt64(_buffer, offset + i * 8);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region S5Time

    /// <summary>
    /// The S5Time width comes from GetTypeSize(DataType.S5Time), and NetworkByteCodec.ReadTimeSpan
    /// turns those bytes into a TimeSpan.
    /// </summary>
    public TimeSpan ReadS5Time()
    {
        TimeSpan result;
        if (_buffer == null)
        {
            int size = Address2.GetTypeSize(DataType.S5Time);
            result = NetworkByteCodec.ReadTimeSpan(ReadBytes(size), 0);
        }
        else
        {
            result = NetworkByteCodec.ReadTimeSpan(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    public TimeSpan ReadS5TimeAt(int offset)
    {
        TimeSpan result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadS5Time();
        }
        else
        {
            result = NetworkByteCodec.ReadTimeSpan(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Elements are stored back to back at the S5Time width; the stream path calls ReadS5Time for
    /// each one.
    /// </summary>
    public TimeSpan[] ReadS5TimeArray(int count)
    {
        TimeSpan[] result = new TimeSpan[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadS5Time();
        }
        else
        {
            int position = (int)BaseStream.Position;
            int size = Address2.GetTypeSize(DataType.S5Time);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadTimeSpan(_buffer, position + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute, and element i is decoded at offset + i * size.
    /// </summary>
    public TimeSpan[] ReadS5TimeArrayAt(int offset, int count)
    {
        TimeSpan[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadS5TimeArray(count);
        }
        else
        {
            result = new TimeSpan[count];
            int size = Address2.GetTypeSize(DataType.S5Time);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadTimeSpan(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region SByte

    /// <summary>
    /// Reinterprets the byte as signed: 0x7F gives 127, 0x80 gives -128 and 0xFF gives -1.
    /// </summary>
    public override sbyte ReadSByte()
    {
        sbyte result;
        if (_buffer == null)
            result = (sbyte)base.ReadByte();
        else
            result = (sbyte)_buffer[(int)BaseStream.Position];
        _bitIndex = -1;
        return result;
    }

    public sbyte ReadSByteAt(int offset)
    {
        sbyte result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadSByte();
        }
        else
        {
            result = (sbyte)_buffer[offset];
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Applies the same signed reinterpretation to each byte. On the stream path the array can be
    /// shorter than count at the end of the stream.
    /// </summary>
    public sbyte[] ReadSByteArray(int count)
    {
        sbyte[] result;
        if (_buffer == null)
        {
            result = Array.ConvertAll<byte, sbyte>(base.ReadBytes(count), item => (sbyte)item);
        }
        else
        {
            byte[] bytes = new byte[count];
            Array.Copy(_buffer, (int)BaseStream.Position, bytes, 0, count);
            result = Array.ConvertAll<byte, sbyte>(bytes, item => (sbyte)item);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stream path seeks and delegates to ReadSByteArray; the buffer path copies from the
    /// absolute offset and converts each byte.
    /// </summary>
    public sbyte[] ReadSByteArrayAt(int offset, int count)
    {
        sbyte[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadSByteArray(count);
        }
        else
        {
            byte[] bytes = new byte[count];
            Array.Copy(_buffer, offset, bytes, 0, count);
            result = Array.ConvertAll<byte, sbyte>(bytes, item => (sbyte)item);
        }
        return result;
    }

    #endregion

    #region Single

    /// <summary>
    /// The Real width comes from GetTypeSize(DataType.Real) and is decoded as a float. ReadValue
    /// also uses this reader for the Double type.
    /// </summary>
    public override float ReadSingle()
    {
        float result;
        if (_buffer == null)
        {
            int size = Address2.GetTypeSize(DataType.Real);
            result = NetworkByteCodec.ReadSingle(ReadBytes(size), 0);
        }
        else
        {
            result = NetworkByteCodec.ReadSingle(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute. ReadValue calls this method for both Real and Double scalars.
    /// </summary>
    public float ReadSingleAt(int offset)
    {
        float result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadSingle();
        }
        else
        {
            result = NetworkByteCodec.ReadSingle(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stride is the Real width; ReadValue's Double case widens this array afterwards.
    /// </summary>
    public float[] ReadSingleArray(int count)
    {
        float[] result = new float[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadSingle();
        }
        else
        {
            int position = (int)BaseStream.Position;
            int size = Address2.GetTypeSize(DataType.Real);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadSingle(_buffer, position + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Element i is read at offset + i * size, where size is the Real width.
    /// </summary>
    public float[] ReadSingleArrayAt(int offset, int count)
    {
        float[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadSingleArray(count);
        }
        else
        {
            result = new float[count];
            int size = Address2.GetTypeSize(DataType.Real);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadSingle(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region String

    /// <summary>
    /// In stream mode this consumes one skipped header byte, one length byte, and then length bytes
    /// with one char per byte, for length + 2 bytes in total. For example, a header byte followed
    /// by 3, 'A', 'B', 'C' gives "ABC" and advances the position by 5 bytes.
    /// </summary>
    public override string ReadString()
    {
        string result;
        if (_buffer == null)
        {
            // The first header byte is read and discarded; like every ReadByte call here, this
            // also resets the bit cursor.
            ReadByte();
            // A single byte holds the character count, so strings read this way have at most 255
            // characters, and a count of 0 gives an empty string.
            byte length = ReadByte();
            byte[] bytes = new byte[length];
            int read = 0;
            // Read can return fewer bytes than requested, so the loop repeats until all length
            // bytes have arrived; a return of 0 means the stream ended early and throws.
            while (read < length)
            {
                // This calls the Read override, which forwards to base Read in stream mode.
                int n = Read(bytes, read, length - read);
                if (n == 0)
                    throw new EndOfStreamException();
                read += n;
            }
            char[] chars = new char[length];
            for (int i = 0; i < length; i++)
                chars[i] = (char)bytes[i];
            result = new string(chars);
        }
        else
        {
            // The buffer path leaves the decoding to NetworkByteCodec.ReadString, starting at the
            // stream's position.
            result = NetworkByteCodec.ReadString(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    public string ReadStringAt(int offset)
    {
        string result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadString();
        }
        else
        {
            result = NetworkByteCodec.ReadString(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Strings are variable-width, so each element begins where the previous one ended rather than
    /// at a fixed stride.
    /// </summary>
    public string[] ReadStringArray(int count)
    {
        string[] result = new string[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadString();
        }
        else
        {
            int position = (int)BaseStream.Position;
            for (int i = 0; i < count; i++)
            {
                string value = NetworkByteCodec.ReadString(_buffer, position);
                result[i] = value;
                // Each string advances the position by its length plus 2, the same byte count the
                // stream path consumes for one string; for example, "AB" at position 20 puts the
                // next string at 24.
                position += value.Length + 2;
            }
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset parameter doubles as the running position, so each string's length + 2 moves it
    /// to the next element.
    /// </summary>
    public string[] ReadStringArrayAt(int offset, int count)
    {
        string[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadStringArray(count);
        }
        else
        {
            result = new string[count];
            for (int i = 0; i < count; i++)
            {
                string value = NetworkByteCodec.ReadString(_buffer, offset);
                result[i] = value;
                offset += value.Length + 2;
            }
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region Time

    /// <summary>
    /// The Time width comes from GetTypeSize(DataType.Time), and
    /// NetworkByteCodec.ReadInt32Milliseconds turns those bytes into a TimeSpan.
    /// </summary>
    public TimeSpan ReadTime()
    {
        TimeSpan result;
        if (_buffer == null)
        {
            int size = Address2.GetTypeSize(DataType.Time);
            result = NetworkByteCodec.ReadInt32Milliseconds(ReadBytes(size), 0);
        }
        else
        {
            result = NetworkByteCodec.ReadInt32Milliseconds(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute, with the same seek-then-delegate pattern as the other At readers.
    /// </summary>
    public TimeSpan ReadTimeAt(int offset)
    {
        TimeSpan result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadTime();
        }
        else
        {
            result = NetworkByteCodec.ReadInt32Milliseconds(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Elements are stored at the Time width with no gaps between them.
    /// </summary>
    public TimeSpan[] ReadTimeArray(int count)
    {
        TimeSpan[] result = new TimeSpan[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadTime();
        }
        else
        {
            int position = (int)BaseStream.Position;
            int size = Address2.GetTypeSize(DataType.Time);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadInt32Milliseconds(_buffer, position + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Element i is decoded at offset + i * size, where size is the Time width.
    /// </summary>
    public TimeSpan[] ReadTimeArrayAt(int offset, int count)
    {
        TimeSpan[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadTimeArray(count);
        }
        else
        {
            result = new TimeSpan[count];
            int size = Address2.GetTypeSize(DataType.Time);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadInt32Milliseconds(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region TimeOfDay

    /// <summary>
    /// TimeOfDay uses the unsigned decoder ReadUInt32Milliseconds, with its width taken from
    /// GetTypeSize(DataType.TimeOfDay).
    /// </summary>
    public TimeSpan ReadTimeOfDay()
    {
        TimeSpan result;
        if (_buffer == null)
        {
            int size = Address2.GetTypeSize(DataType.TimeOfDay);
            result = NetworkByteCodec.ReadUInt32Milliseconds(ReadBytes(size), 0);
        }
        else
        {
            result = NetworkByteCodec.ReadUInt32Milliseconds(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute in both modes.
    /// </summary>
    public TimeSpan ReadTimeOfDayAt(int offset)
    {
        TimeSpan result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadTimeOfDay();
        }
        else
        {
            result = NetworkByteCodec.ReadUInt32Milliseconds(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stride equals the TimeOfDay width; the stream path calls ReadTimeOfDay once per element.
    /// </summary>
    public TimeSpan[] ReadTimeOfDayArray(int count)
    {
        TimeSpan[] result = new TimeSpan[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadTimeOfDay();
        }
        else
        {
            int position = (int)BaseStream.Position;
            int size = Address2.GetTypeSize(DataType.TimeOfDay);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadUInt32Milliseconds(_buffer, position + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Element i starts at offset + i * size.
    /// </summary>
    public TimeSpan[] ReadTimeOfDayArrayAt(int offset, int count)
    {
        TimeSpan[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadTimeOfDayArray(count);
        }
        else
        {
            result = new TimeSpan[count];
            int size = Address2.GetTypeSize(DataType.TimeOfDay);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadUInt32Milliseconds(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region UInt16

    /// <summary>
    /// The Word width comes from GetTypeSize(DataType.Word) and is decoded as a ushort.
    /// </summary>
    public override ushort ReadUInt16()
    {
        ushort result;
        if (_buffer == null)
        {
            int size = Address2.GetTypeSize(DataType.Word);
            result = NetworkByteCodec.ReadUInt16(ReadBytes(size), 0);
        }
        else
        {
            result = NetworkByteCodec.ReadUInt16(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute: the stream path seeks and reuses ReadUInt16.
    /// </summary>
    public ushort ReadUInt16At(int offset)
    {
        ushort result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadUInt16();
        }
        else
        {
            result = NetworkByteCodec.ReadUInt16(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stride is the Word width; for example, with a width of 2 and a position of 8, element 1
    /// starts at byte 10.
    /// </summary>
    public ushort[] ReadUInt16Array(int count)
    {
        ushort[] result = new ushort[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadUInt16();
        }
        else
        {
            int position = (int)BaseStream.Position;
            int size = Address2.GetTypeSize(DataType.Word);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadUInt16(_buffer, position + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Element i is decoded at offset + i * size.
    /// </summary>
    public ushort[] ReadUInt16ArrayAt(int offset, int count)
    {
        ushort[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadUInt16Array(count);
        }
        else
        {
            result = new ushort[count];
            int size = Address2.GetTypeSize(DataType.Word);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadUInt16(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region UInt32

    /// <summary>
    /// The DWord width comes from GetTypeSize(DataType.DWord) and is decoded as a uint.
    /// </summary>
    public override uint ReadUInt32()
    {
        uint result;
        if (_buffer == null)
        {
            int size = Address2.GetTypeSize(DataType.DWord);
            result = NetworkByteCodec.ReadUInt32(ReadBytes(size), 0);
        }
        else
        {
            result = NetworkByteCodec.ReadUInt32(_buffer, (int)BaseStream.Position);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute in both modes.
    /// </summary>
    public uint ReadUInt32At(int offset)
    {
        uint result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadUInt32();
        }
        else
        {
            result = NetworkByteCodec.ReadUInt32(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The stride is the DWord width, counted from the stream's position.
    /// </summary>
    public uint[] ReadUInt32Array(int count)
    {
        uint[] result = new uint[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadUInt32();
        }
        else
        {
            int size = Address2.GetTypeSize(DataType.DWord);
            int position = (int)BaseStream.Position;
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadUInt32(_buffer, position + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Element i is decoded at offset + i * size.
    /// </summary>
    public uint[] ReadUInt32ArrayAt(int offset, int count)
    {
        uint[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadUInt32Array(count);
        }
        else
        {
            result = new uint[count];
            int size = Address2.GetTypeSize(DataType.DWord);
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadUInt32(_buffer, offset + i * size);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region UInt64

    /// <summary>
    /// LWord values are a fixed 8 bytes wide and decoded as a ulong.
    /// </summary>
    public override ulong ReadUInt64()
    {
        ulong result;
        if (_buffer == null)
            result = NetworkByteCodec.ReadUInt64(ReadBytes(8), 0);
        else
            result = NetworkByteCodec.ReadUInt64(_buffer, (int)BaseStream.Position);
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The offset is absolute; the stream path seeks and reuses ReadUInt64.
    /// </summary>
    public ulong ReadUInt64At(int offset)
    {
        ulong result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadUInt64();
        }
        else
        {
            result = NetworkByteCodec.ReadUInt64(_buffer, offset);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The buffer path decodes element i at position + 8 * i.
    /// </summary>
    public ulong[] ReadUInt64Array(int count)
    {
        ulong[] result = new ulong[count];
        if (_buffer == null)
        {
            for (int i = 0; i < count; i++)
                result[i] = ReadUInt64();
        }
        else
        {
            int position = (int)BaseStream.Position;
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadUInt64(_buffer, position + i * 8);
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Element i is read at offset + 8 * i, the same stride the stream path gets from
    /// ReadUInt64Array.
    /// </summary>
    public ulong[] ReadUInt64ArrayAt(int offset, int count)
    {
        ulong[] result;
        if (_buffer == null)
        {
            BaseStream.Seek(offset, SeekOrigin.Begin);
            result = ReadUInt64Array(count);
        }
        else
        {
            result = new ulong[count];
            for (int i = 0; i < count; i++)
                result[i] = NetworkByteCodec.ReadUInt64(_buffer, offset + i * 8);
        }
        _bitIndex = -1;
        return result;
    }

    #endregion

    #region Raw

    /// <summary>
    /// Returns the next byte's value (0 to 255) through ReadChar. At the end of a stream in stream
    /// mode, this throws EndOfStreamException from base ReadByte instead of returning -1.
    /// </summary>
    public override int Read()
    {
        return ReadChar();
    }

    /// <summary>
    /// The stream path returns the number of bytes actually read, which can be less than count; the
    /// buffer path always reports count.
    /// </summary>
    public override int Read(byte[] buffer, int index, int count)
    {
        int result;
        if (_buffer == null)
        {
            result = base.Read(buffer, index, count);
        }
        else
        {
            // Array.Copy throws ArgumentException when the source range runs past the array or the
            // destination lacks room from index onward.
            Array.Copy(_buffer, (int)BaseStream.Position, buffer, index, count);
            result = count;
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Fills the destination with one char per byte. On the stream path only the first result chars
    /// are written; the buffer path writes all count chars.
    /// </summary>
    public override int Read(char[] buffer, int index, int count)
    {
        int result;
        if (_buffer == null)
        {
            byte[] bytes = new byte[count];
            result = base.Read(bytes, 0, count);
            for (int i = 0; i < result; i++)
                buffer[index + i] = (char)bytes[i];
        }
        else
        {
            byte[] bytes = new byte[count];
            Array.Copy(_buffer, (int)BaseStream.Position, bytes, 0, count);
            char[] chars = Array.ConvertAll<byte, char>(bytes, item => (char)item);
            Array.Copy(chars, 0, buffer, index, count);
            result = count;
        }
        _bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Routes every ReadBytes call, including those inside the stream-mode value readers, through
    /// ReadByteArray, so buffer mode is honored and the bit cursor is reset.
    /// </summary>
    public override byte[] ReadBytes(int count)
    {
        return ReadByteArray(count);
    }

    /// <summary>
    /// Routes ReadChars through ReadCharArray, so characters are always one byte each, whatever
    /// encoding the base reader would otherwise use.
    /// </summary>
    public override char[] ReadChars(int count)
    {
        return ReadCharArray(count);
    }

    #endregion
}
