/*
 * Reads PLC-typed values out of a MemoryStream. When the stream's underlying array can be
 * obtained, values are read straight from it; when it can't, the reader seeks and reads through
 * the stream. ReadPlcValue dispatches on a PlcType's type code, byte address and array flag to one
 * of the "At" methods. Each "At" method either indexes the buffer at the given address, or seeks
 * there and calls the matching sequential reader, which decodes the bytes through PlcBytes. The
 * buffer field set in the constructor selects the branch in every method, and bitIndex carries the
 * bit cursor between successive Boolean reads while most other reads set it back to -1. In buffer
 * mode the value readers take their start from BaseStream.Position without moving it, apart from
 * ReadBoolean after bit 7, whereas the stream branch advances past what it read.
 */
using System;
using System.IO;
using System.Diagnostics;
using WelveTia.Advanced;

/// <summary>
/// Extends BinaryReader so callers can use either the standard sequential Read calls or the
/// address-based ReadXxxAt calls, both routed through the same two-branch scheme. Because ReadBytes
/// and ReadChars are overridden, the sequential readers here that call this.ReadBytes or
/// this.ReadChars end up in ReadByteBlock and ReadCharBlock.
/// </summary>
internal sealed class PlcDataReader : System.IO.BinaryReader
{
    /// <summary>
    /// Bit cursor shared by the Boolean readers. At -1, the next ReadBoolean tests bit 0 of the
    /// current byte; after a read, it holds the index just tested. The buffer-mode bit readers
    /// treat it as an absolute bit offset from their address, so it can exceed 7.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bitIndex;
    /// <summary>
    /// The MemoryStream's own array as handed back by GetBuffer, so no copy is made. Indexing is
    /// bounded by that array's length, which can be larger than the stream's Length. A null value
    /// selects the stream branch in every method.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] buffer;
    /// <summary>
    /// The input must be a MemoryStream; one without an exposable buffer is read through the stream.
    /// For a stream of any other type the cast gives null and the call throws.
    /// </summary>
    public PlcDataReader(Stream input) : base(input)
    {
        // Starting at -1 makes the first ReadBoolean after construction test bit 0 of the byte at
        // the current position.
        bitIndex = -1;
        // GetBuffer throws UnauthorizedAccessException when the MemoryStream wraps an array whose
        // buffer was not made publicly visible. That case is caught so the reader falls back to
        // stream mode instead of failing.
        try
        {
            buffer = (input as MemoryStream).GetBuffer();
        }
        catch (UnauthorizedAccessException)
        {
            buffer = null;
        }
    }

    /// <summary>
    /// Returns a boxed value whose runtime type follows the type code and IsArray, for example
    /// short or short[] for Int, and TimeSpan or TimeSpan[] for Time, TimeOfDay and S5Time. A type
    /// code not matched by any branch leaves rResult null. Only Bool uses Address.BitNumber; every
    /// other code starts at ByteNumber, and arrays read type.Length consecutive elements.
    /// </summary>
    public object ReadPlcValue(PlcType type)
    {
        int address = type.Address.ByteNumber;
        object rResult = null;
        PlcTypeCode plcTypeCode = type.TypeCode;
        if (plcTypeCode == PlcTypeCode.Bool)
        {
            // The bit number is used as a bit offset from the byte address. In the buffer branch,
            // values above 7 reach into later bytes: ByteNumber 4 with BitNumber 10 tests bit 2 of
            // byte 5.
            int bitNumber = type.Address.BitNumber;
            if (type.IsArray)
            {
                // For Bool arrays, Length counts bits, not bytes, and the bits run on across byte
                // boundaries.
                rResult = ReadBitArrayAt(address, bitNumber, type.Length);
            }
            else
            {
                rResult = ReadBitAt(address, bitNumber);
            }
        }
        else if (plcTypeCode == PlcTypeCode.Byte)
        {
            if (type.IsArray)
            {
                // Byte arrays are copied raw, with no decoding.
                rResult = ReadByteArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadByteAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.Char)
        {
            if (type.IsArray)
            {
                // Each byte becomes one char with the same code value; no text encoding is
                // applied.
                rResult = ReadCharArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadCharAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.Int)
        {
            // The signed codes Int, DInt and LInt map to short, int and long. Word, DWord and
            // LWord below map to ushort, uint and ulong.
            if (type.IsArray)
            {
                rResult = ReadInt16ArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadInt16At(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.DInt)
        {
            if (type.IsArray)
            {
                rResult = ReadInt32ArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadInt32At(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.LInt)
        {
            if (type.IsArray)
            {
                rResult = ReadInt64ArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadInt64At(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.Word)
        {
            if (type.IsArray)
            {
                rResult = ReadUInt16ArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadUInt16At(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.DWord)
        {
            if (type.IsArray)
            {
                rResult = ReadUInt32ArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadUInt32At(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.LWord)
        {
            if (type.IsArray)
            {
                rResult = ReadUInt64ArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadUInt64At(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.Real)
        {
            if (type.IsArray)
            {
                // Real values are decoded by PlcBytes.ReadSingle, with elements spaced by the size
                // PlcType.GetSize reports for Real.
                rResult = ReadSingleArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadSingleAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.LReal)
        {
            if (type.IsArray)
            {
                rResult = ReadDoubleArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadDoubleAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.Double)
        {
            if (type.IsArray)
            {
                // The Double code is read with the Real readers, not with ReadDoubleArrayAt as
                // LReal is, so element spacing is Real's.
                rResult = ReadSingleArrayAt(address, type.Length);
                // ConvertAll widens each float, and rResult is replaced by the resulting double[].
                rResult = Array.ConvertAll<float, double>((float[])rResult, f => (double)f);
            }
            else
            {
                // A float widens to double exactly, so the returned double holds the stored float
                // value without rounding.
                rResult = (double)ReadSingleAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.String)
        {
            if (type.IsArray)
            {
                // In the buffer branch, each string element's length comes from its own bytes, so
                // element positions depend on the preceding strings' lengths.
                rResult = ReadStringArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadStringAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.Date)
        {
            if (type.IsArray)
            {
                // Date and DateTime both yield DateTime and differ only in the PlcBytes decoder
                // and element width. Time, TimeOfDay and S5Time likewise all yield TimeSpan.
                rResult = ReadDateArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadDateAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.DateTime)
        {
            if (type.IsArray)
            {
                rResult = ReadDateTimeArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadDateTimeAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.Time)
        {
            if (type.IsArray)
            {
                rResult = ReadTimeArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadTimeAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.TimeOfDay)
        {
            if (type.IsArray)
            {
                rResult = ReadTimeOfDayArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadTimeOfDayAt(address);
            }
        }
        else if (plcTypeCode == PlcTypeCode.S5Time)
        {
            if (type.IsArray)
            {
                rResult = ReadS5TimeArrayAt(address, type.Length);
            }
            else
            {
                rResult = ReadS5TimeAt(address);
            }
        }
        // Null here means no branch matched the type code.
        return rResult;
    }

    /// <summary>
    /// Successive calls walk bits 0 to 7 of one byte, then move on. Starting from bitIndex -1 at
    /// position p, eight calls test bits 0 through 7 of byte p and leave the position at p+1, and a
    /// ninth call tests bit 0 of byte p+1.
    /// </summary>
    public override bool ReadBoolean()
    {
        // The bit tested is one past bitIndex, taken modulo 8 and counted from the least
        // significant bit of the byte at the current position. ReadByte sets bitIndex back to -1,
        // so the index is kept aside.
        int index = bitIndex + 1;
        byte data = this.ReadByte();
        // The byte is passed only once its bit 7 has been read: the stream branch of ReadByte has
        // already moved past it, the buffer branch never moves.
        if (buffer == null)
        {
            if (index % 8 != 7)
            {
                // Stepping back keeps the position on this byte so the next call can test its next
                // bit.
                this.BaseStream.Seek(-1, SeekOrigin.Current);
            }
        }
        else if (index % 8 == 7)
        {
            // The buffer branch of ReadByte left the position unchanged, so the byte is passed
            // explicitly once its last bit has been tested.
            this.BaseStream.Seek(1, SeekOrigin.Current);
        }
        // Restores the cursor that ReadByte reset to -1.
        bitIndex = index;
        int mask = 0x01;
        // index % 8 selects the bit within the byte: index 10 gives mask 0x04, which is bit 2.
        int bitmask = mask << (index % 8);
        return (data & bitmask) == bitmask;
    }

    /// <summary>
    /// Tests one bit at a byte address. The buffer branch reads directly from the array. The stream
    /// branch seeks to the address and lets ReadBoolean choose the bit from bitIndex, so the stream
    /// position afterwards follows ReadBoolean's rules.
    /// </summary>
    public bool ReadBitAt(int address, int bitNumber)
    {
        bool rResult = false;
        this.bitIndex = bitNumber;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadBoolean();
        }
        else
        {
            // Bits count on from bit 0 of address: address 10 with bitNumber 11 reads byte 11, bit
            // 3.
            int dataOffset = address + bitIndex / 8;
            byte data = buffer[dataOffset];
            // The post-increment leaves bitIndex one past the bit just tested.
            int bitmask = 0x0001 << ((bitIndex++) % 8);
            rResult = (data & bitmask) == bitmask;
        }
        return rResult;
    }

    /// <summary>
    /// Reads length bits in sequence from the current position and bitIndex, moving to the next
    /// byte as ReadBoolean does. A length of 0 returns an empty array, and a negative length throws
    /// when the array is created.
    /// </summary>
    public bool[] ReadBoolArray(int length)
    {
        bool[] result = new bool[length];
        for (int i = 0; i < length; i++)
        {
            result[i] = this.ReadBoolean();
        }
        return result;
    }

    /// <summary>
    /// Reads length bits counted continuously from bitNumber across byte boundaries. In the buffer
    /// branch this happens without touching the stream position.
    /// </summary>
    public bool[] ReadBitArrayAt(int address, int bitNumber, int length)
    {
        bool[] rResult = null;
        this.bitIndex = bitNumber;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadBoolArray(length);
        }
        else
        {
            int j = 0;
            rResult = new bool[length];
            // count is the exclusive end bit. With bitNumber 6 and length 4, offsets 6 to 9 are
            // read: bits 6 and 7 of address, then bits 0 and 1 of address+1.
            int count = bitIndex + length;
            while (bitIndex < count)
            {
                int dataOffset = address + bitIndex / 8;
                int bitmask = 0x0001 << ((bitIndex) % 8);
                rResult[j++] = (buffer[dataOffset] & bitmask) == bitmask;
                // When the loop ends, bitIndex equals count, one past the last bit read.
                bitIndex++;
            }
        }
        return rResult;
    }

    /// <summary>
    /// The stream branch advances the position by one byte; the buffer branch reads at Position and
    /// leaves it where it is. Both reset bitIndex, which is why ReadBoolean saves the cursor before
    /// calling this method.
    /// </summary>
    public override byte ReadByte()
    {
        byte rResult = 0;
        if (buffer == null)
        {
            // base.ReadByte is called because calling this override here would recurse.
            rResult = base.ReadByte();
        }
        else
        {
            // Position is narrowed to int to index the array. A position past the array's end
            // makes the index throw IndexOutOfRangeException.
            int position = (int)this.BaseStream.Position;
            rResult = buffer[position];
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// The buffer branch ignores Position entirely and indexes by address. The stream branch leaves
    /// the position one past address.
    /// </summary>
    public byte ReadByteAt(int address)
    {
        byte rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadByte();
        }
        else
        {
            rResult = buffer[address];
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Backs the ReadBytes override. The stream branch calls base.ReadBytes, because this.ReadBytes
    /// would route straight back here, and it can return fewer than count bytes near the end of the
    /// stream. The buffer branch copies exactly count bytes from Position without moving it, and
    /// Array.Copy throws if that range runs past the array.
    /// </summary>
    public byte[] ReadByteBlock(int count)
    {
        byte[] rResult = null;
        if (buffer == null)
        {
            rResult = base.ReadBytes(count);
        }
        else
        {
            int position = (int)this.BaseStream.Position;
            rResult = new byte[count];
            Array.Copy(buffer, position, rResult, 0, count);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// The stream branch goes through the ReadBytes override, and so through ReadByteBlock to
    /// base.ReadBytes. The buffer branch copies length bytes starting at address.
    /// </summary>
    public byte[] ReadByteArrayAt(int address, int length)
    {
        byte[] rResult = null;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadBytes(length);
        }
        else
        {
            rResult = new byte[length];
            Array.Copy(buffer, address, rResult, 0, length);
        }
        return rResult;
    }

    /// <summary>
    /// One byte gives one char whose code equals the byte value, so 0x41 yields 'A' and 0xE9 yields
    /// U+00E9, independent of the reader's encoding.
    /// </summary>
    public override char ReadChar()
    {
        char rResult = '\0';
        if (buffer == null)
        {
            rResult = (char)base.ReadByte();
        }
        else
        {
            int position = (int)this.BaseStream.Position;
            rResult = (char)buffer[position];
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Reads one byte at address as a char. Like ReadByteAt, the buffer branch leaves Position
    /// alone, while the stream branch ends one byte past address.
    /// </summary>
    public char ReadCharAt(int address)
    {
        char rResult = '\0';
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadChar();
        }
        else
        {
            rResult = (char)buffer[address];
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Backs the ReadChars override. It reads count bytes and widens each one, so count is measured
    /// in bytes and equals the number of chars returned. base.ReadBytes is used, rather than
    /// base.ReadChars, so that no encoding is involved.
    /// </summary>
    public char[] ReadCharBlock(int count)
    {
        char[] rResult = null;
        if (buffer == null)
        {
            rResult = Array.ConvertAll<byte, char>(base.ReadBytes(count), b => (char)b);
        }
        else
        {
            int position = (int)this.BaseStream.Position;
            byte[] bytes = new byte[count];
            Array.Copy(buffer, position, bytes, 0, count);
            rResult = Array.ConvertAll<byte, char>(bytes, b => (char)b);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// The stream branch goes through the ReadChars override into ReadCharBlock. The buffer branch
    /// copies length bytes from address and widens them the same way.
    /// </summary>
    public char[] ReadCharArrayAt(int address, int length)
    {
        char[] rResult = null;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadChars(length);
        }
        else
        {
            byte[] bytes = new byte[length];
            Array.Copy(buffer, address, bytes, 0, length);
            rResult = Array.ConvertAll<byte, char>(bytes, b => (char)b);
        }
        return rResult;
    }

    /// <summary>
    /// The stream branch reads PlcType.GetSize(Date) bytes and decodes them from index 0 of that
    /// copy. The buffer branch decodes in place at Position, which stays unchanged.
    /// </summary>
    public DateTime ReadDate()
    {
        DateTime rResult = default(DateTime);
        if (buffer == null)
        {
            int size = PlcType.GetSize(PlcTypeCode.Date);
            byte[] value = this.ReadBytes(size);
            rResult = PlcBytes.ReadDate(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadDate(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Follows the pattern every At reader uses. The stream branch seeks to an absolute address and
    /// reuses the sequential reader, ending just past the value. The buffer branch decodes at
    /// address and leaves Position alone.
    /// </summary>
    public DateTime ReadDateAt(int address)
    {
        DateTime rResult = default(DateTime);
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadDate();
        }
        else
        {
            rResult = PlcBytes.ReadDate(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// The stream branch reads the elements one after another, each call advancing the position.
    /// The buffer branch computes element i at startIndex + i * GetSize(Date) from an unmoved
    /// Position.
    /// </summary>
    public DateTime[] ReadDateArray(int length)
    {
        DateTime[] result = new DateTime[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadDate();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = PlcType.GetSize(PlcTypeCode.Date);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadDate(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// In the stream branch, the array allocated above is replaced by the one ReadDateArray
    /// returns.
    /// </summary>
    public DateTime[] ReadDateArrayAt(int address, int length)
    {
        DateTime[] result = new DateTime[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadDateArray(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.Date);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadDate(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Uses a fixed width of 8 bytes rather than asking PlcType.GetSize.
    /// </summary>
    public DateTime ReadDateTime()
    {
        DateTime rResult = default(DateTime);
        if (buffer == null)
        {
            byte[] value = this.ReadBytes(8);
            rResult = PlcBytes.ReadDateTime(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadDateTime(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    public DateTime ReadDateTimeAt(int address)
    {
        DateTime rResult = default(DateTime);
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadDateTime();
        }
        else
        {
            rResult = PlcBytes.ReadDateTime(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Elements are packed every 8 bytes. In the buffer branch, element 2 of an array starting at
    /// 40 is decoded at 56.
    /// </summary>
    public DateTime[] ReadDateTimeArray(int length)
    {
        DateTime[] result = new DateTime[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadDateTime();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadDateTime(buffer, startIndex + i * 8);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Reads length DateTime values from address, 8 bytes apart, by the same seek-or-index pattern
    /// as the single reader.
    /// </summary>
    public DateTime[] ReadDateTimeArrayAt(int address, int length)
    {
        DateTime[] result = new DateTime[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadDateTimeArray(length);
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadDateTime(buffer, address + i * 8);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Decodes a double and converts it, so precision is limited to that of a double. The decimal
    /// constructor throws OverflowException for NaN, infinities and values outside decimal's range.
    /// </summary>
    public override decimal ReadDecimal()
    {
        return new decimal(ReadDouble());
    }

    /// <summary>
    /// Converts the double found at address; the position rules are those of ReadDoubleAt.
    /// </summary>
    public decimal ReadDecimalAt(int address)
    {
        return new decimal(ReadDoubleAt(address));
    }

    /// <summary>
    /// Each element passes through new decimal(double), so one NaN or out-of-range element makes
    /// the whole call throw.
    /// </summary>
    public decimal[] ReadDecimalArray(int length)
    {
        return Array.ConvertAll<double, decimal>(ReadDoubleArray(length), f => new decimal(f));
    }

    /// <summary>
    /// Uses the array returned by ReadDoubleArrayAt, converted element by element.
    /// </summary>
    public decimal[] ReadDecimalArrayAt(int address, int length)
    {
        return Array.ConvertAll<double, decimal>(ReadDoubleArrayAt(address, length), f => new decimal(f));
    }

    /// <summary>
    /// Decodes 8 bytes through PlcBytes.ReadDouble, from a fresh copy in stream mode or in place at
    /// Position in buffer mode.
    /// </summary>
    public override double ReadDouble()
    {
        double rResult = 0;
        if (buffer == null)
        {
            rResult = PlcBytes.ReadDouble(this.ReadBytes(8), 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadDouble(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadDouble. Buffer branch: decode at address
    /// directly.
    /// </summary>
    public double ReadDoubleAt(int address)
    {
        double rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadDouble();
        }
        else
        {
            rResult = PlcBytes.ReadDouble(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Elements are 8 bytes apart. In the buffer branch, elements start at Position, Position+8,
    /// Position+16 and so on, and Position does not move.
    /// </summary>
    public double[] ReadDoubleArray(int length)
    {
        double[] result = new double[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadDouble();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = 8;
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadDouble(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// In the buffer branch, element i is decoded at address + i * PlcType.GetSize(Double).
    /// </summary>
    public double[] ReadDoubleArrayAt(int address, int length)
    {
        double[] result = new double[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadDoubleArray(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.Double);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadDouble(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The element width comes from PlcType.GetSize(Int). The byte order and sign handling are
    /// those of PlcBytes.ReadInt16.
    /// </summary>
    public override short ReadInt16()
    {
        short rResult = 0;
        if (buffer == null)
        {
            int size = PlcType.GetSize(PlcTypeCode.Int);
            byte[] value = this.ReadBytes(size);
            rResult = PlcBytes.ReadInt16(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadInt16(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Returns the Int16 at address. Only the stream branch moves the position, leaving it just
    /// past the value.
    /// </summary>
    public short ReadInt16At(int address)
    {
        short rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadInt16();
        }
        else
        {
            rResult = PlcBytes.ReadInt16(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// In the buffer branch, element i is at Position + i * GetSize(Int). In the stream branch,
    /// each ReadInt16 call advances on its own.
    /// </summary>
    public short[] ReadInt16Array(int length)
    {
        short[] result = new short[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadInt16();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = PlcType.GetSize(PlcTypeCode.Int);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadInt16(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// A length of 0 returns an empty array in both branches; the stream branch still seeks to
    /// address first.
    /// </summary>
    public short[] ReadInt16ArrayAt(int address, int length)
    {
        short[] result = new short[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadInt16Array(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.Int);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadInt16(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The width comes from PlcType.GetSize(DInt); decoding is done by PlcBytes.ReadInt32.
    /// </summary>
    public override int ReadInt32()
    {
        int rResult = 0;
        if (buffer == null)
        {
            int size = PlcType.GetSize(PlcTypeCode.DInt);
            byte[] value = this.ReadBytes(size);
            rResult = PlcBytes.ReadInt32(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadInt32(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadInt32. Buffer branch: decode at address without
    /// touching Position.
    /// </summary>
    public int ReadInt32At(int address)
    {
        int rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadInt32();
        }
        else
        {
            rResult = PlcBytes.ReadInt32(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// In the buffer branch, elements are spaced by GetSize(DInt), starting at the unmoved
    /// Position.
    /// </summary>
    public int[] ReadInt32Array(int length)
    {
        int[] result = new int[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadInt32();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = PlcType.GetSize(PlcTypeCode.DInt);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadInt32(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// In the buffer branch, element i is read at address + i * GetSize(DInt).
    /// </summary>
    public int[] ReadInt32ArrayAt(int address, int length)
    {
        int[] result = new int[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadInt32Array(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.DInt);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadInt32(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Uses a fixed width of 8 bytes instead of PlcType.GetSize.
    /// </summary>
    public override long ReadInt64()
    {
        long rResult = 0;
        if (buffer == null)
        {
            byte[] value = this.ReadBytes(8);
            rResult = PlcBytes.ReadInt64(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadInt64(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadInt64. Buffer branch: decode at address.
    /// </summary>
    public long ReadInt64At(int address)
    {
        long rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadInt64();
        }
        else
        {
            rResult = PlcBytes.ReadInt64(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// The buffer branch steps 8 bytes per element from Position.
    /// </summary>
    public long[] ReadInt64Array(int length)
    {
        long[] result = new long[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadInt64();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = 8;
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadInt64(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Elements are 8 bytes apart: address 16 with length 3 reads at 16, 24 and 32.
    /// </summary>
    public long[] ReadInt64ArrayAt(int address, int length)
    {
        long[] result = new long[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadInt64Array(length);
        }
        else
        {
            int typeSize = 8;
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadInt64(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The width comes from PlcType.GetSize(S5Time). PlcBytes.ReadS5Time turns the bytes into a
    /// TimeSpan.
    /// </summary>
    public TimeSpan ReadS5Time()
    {
        TimeSpan rResult = default(TimeSpan);
        if (buffer == null)
        {
            int size = PlcType.GetSize(PlcTypeCode.S5Time);
            byte[] value = this.ReadBytes(size);
            rResult = PlcBytes.ReadS5Time(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadS5Time(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadS5Time. Buffer branch: decode at address.
    /// </summary>
    public TimeSpan ReadS5TimeAt(int address)
    {
        TimeSpan rResult = default(TimeSpan);
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadS5Time();
        }
        else
        {
            rResult = PlcBytes.ReadS5Time(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// In the buffer branch, elements are GetSize(S5Time) apart, starting at Position.
    /// </summary>
    public TimeSpan[] ReadS5TimeArray(int length)
    {
        TimeSpan[] result = new TimeSpan[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadS5Time();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = PlcType.GetSize(PlcTypeCode.S5Time);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadS5Time(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// In the buffer branch, element i is decoded at address + i * GetSize(S5Time).
    /// </summary>
    public TimeSpan[] ReadS5TimeArrayAt(int address, int length)
    {
        TimeSpan[] result = new TimeSpan[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadS5TimeArray(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.S5Time);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadS5Time(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The cast reinterprets the byte's bits, so 0xFF gives -1 and 0x7F gives 127.
    /// </summary>
    public override sbyte ReadSByte()
    {
        sbyte rResult = 0;
        if (buffer == null)
        {
            rResult = (sbyte)base.ReadByte();
        }
        else
        {
            int position = (int)this.BaseStream.Position;
            rResult = (sbyte)buffer[position];
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Buffer branch: index the array at address. Stream branch: seek, then reuse ReadSByte.
    /// </summary>
    public sbyte ReadSByteAt(int address)
    {
        sbyte rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadSByte();
        }
        else
        {
            rResult = (sbyte)buffer[address];
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Reads count raw bytes and reinterprets each one as signed. The stream branch calls
    /// base.ReadBytes directly, and the buffer branch copies from Position without moving it.
    /// </summary>
    public sbyte[] ReadSByteArray(int count)
    {
        sbyte[] rResult = null;
        if (buffer == null)
        {
            rResult = Array.ConvertAll<byte, sbyte>(base.ReadBytes(count), b => (sbyte)b);
        }
        else
        {
            int position = (int)this.BaseStream.Position;
            byte[] bytes = new byte[count];
            Array.Copy(buffer, position, bytes, 0, count);
            rResult = Array.ConvertAll<byte, sbyte>(bytes, b => (sbyte)b);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// The stream branch seeks to address and reuses ReadSByteArray.
    /// </summary>
    public sbyte[] ReadSByteArrayAt(int address, int length)
    {
        sbyte[] rResult = null;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadSByteArray(length);
        }
        else
        {
            byte[] bytes = new byte[length];
            Array.Copy(buffer, address, bytes, 0, length);
            rResult = Array.ConvertAll<byte, sbyte>(bytes, b => (sbyte)b);
        }
        return rResult;
    }

    /// <summary>
    /// The width comes from PlcType.GetSize(Real); decoding is done by PlcBytes.ReadSingle.
    /// </summary>
    public override float ReadSingle()
    {
        float rResult = 0;
        if (buffer == null)
        {
            int size = PlcType.GetSize(PlcTypeCode.Real);
            byte[] value = this.ReadBytes(size);
            rResult = PlcBytes.ReadSingle(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadSingle(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadSingle. Buffer branch: decode at address.
    /// </summary>
    public float ReadSingleAt(int address)
    {
        float rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadSingle();
        }
        else
        {
            rResult = PlcBytes.ReadSingle(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// In the buffer branch, elements are GetSize(Real) apart, starting at the unmoved Position.
    /// </summary>
    public float[] ReadSingleArray(int length)
    {
        float[] result = new float[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadSingle();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = PlcType.GetSize(PlcTypeCode.Real);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadSingle(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Also backs the Double type code in ReadPlcValue, whose caller widens the floats returned
    /// here.
    /// </summary>
    public float[] ReadSingleArrayAt(int address, int length)
    {
        float[] result = new float[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadSingleArray(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.Real);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadSingle(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Stream branch: skip one header byte, take the next byte as the character count n, then read
    /// n bytes and widen each to a char. Header bytes 10 and 3 followed by "ABC" give "ABC" and
    /// advance the position by 5. The count byte limits a string to 255 characters.
    /// </summary>
    public override string ReadString()
    {
        string rResult = null;
        if (buffer == null)
        {
            // The first header byte is consumed only to move past it; its value is not used.
            this.ReadByte();
            byte actualLength = this.ReadByte();
            byte[] bytes = new byte[actualLength];
            // Goes through the Read override, which in stream mode calls base.Read and advances
            // the position.
            this.Read(bytes, 0, actualLength);
            char[] rChars = new char[actualLength];
            // Each byte becomes the char with the same code value, as ReadChar does.
            for (int i = 0; i < actualLength; i++)
            {
                rChars[i] = (char)bytes[i];
            }
            rResult = new string(rChars);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            // The buffer branch leaves the string layout to PlcBytes.ReadString and decodes at
            // Position without moving it.
            rResult = PlcBytes.ReadString(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and reuse ReadString. Buffer branch: decode at address.
    /// </summary>
    public string ReadStringAt(int address)
    {
        string rResult = null;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadString();
        }
        else
        {
            rResult = PlcBytes.ReadString(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// In the stream branch, each ReadString call leaves the position just past its own bytes, so
    /// elements are read back to back.
    /// </summary>
    public string[] ReadStringArray(int length)
    {
        string[] result = new string[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadString();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            for (int i = 0; i < length; i++)
            {
                string str = PlcBytes.ReadString(buffer, startIndex);
                result[i] = str;
                // A string "AB" starting at 100 moves the next start to 104.
                startIndex += str.Length + 2; //붙어있는 스트링 바이트 배열 index = 문자길이 + 최대길이바이트 + 실제길이바이트
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// In the buffer branch, the address parameter itself is advanced past each element, so every
    /// string is read from the end of the previous one.
    /// </summary>
    public string[] ReadStringArrayAt(int address, int length)
    {
        string[] result = new string[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadStringArray(length);
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                string str = PlcBytes.ReadString(buffer, address);
                result[i] = str;
                address += str.Length + 2; //붙어있는 스트링 바이트 배열 index = 문자길이+ 최대길이바이트 + 실제길이바이트
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The width comes from PlcType.GetSize(Time); PlcBytes.ReadTimeSpan does the decoding.
    /// </summary>
    public TimeSpan ReadTime()
    {
        TimeSpan rResult = default(TimeSpan);
        if (buffer == null)
        {
            int size = PlcType.GetSize(PlcTypeCode.Time);
            byte[] value = this.ReadBytes(size);
            rResult = PlcBytes.ReadTimeSpan(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadTimeSpan(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadTime. Buffer branch: decode at address.
    /// </summary>
    public TimeSpan ReadTimeAt(int address)
    {
        TimeSpan rResult = default(TimeSpan);
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadTime();
        }
        else
        {
            rResult = PlcBytes.ReadTimeSpan(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// In the buffer branch, elements are GetSize(Time) apart, starting at Position.
    /// </summary>
    public TimeSpan[] ReadTimeArray(int length)
    {
        TimeSpan[] result = new TimeSpan[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadTime();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = PlcType.GetSize(PlcTypeCode.Time);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadTimeSpan(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// In the buffer branch, element i is decoded at address + i * GetSize(Time).
    /// </summary>
    public TimeSpan[] ReadTimeArrayAt(int address, int length)
    {
        TimeSpan[] result = new TimeSpan[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadTimeArray(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.Time);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadTimeSpan(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The width comes from PlcType.GetSize(TimeOfDay). The value is returned as the TimeSpan
    /// produced by PlcBytes.ReadTimeOfDay.
    /// </summary>
    public TimeSpan ReadTimeOfDay()
    {
        TimeSpan rResult = default(TimeSpan);
        if (buffer == null)
        {
            int size = PlcType.GetSize(PlcTypeCode.TimeOfDay);
            byte[] value = this.ReadBytes(size);
            rResult = PlcBytes.ReadTimeOfDay(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadTimeOfDay(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadTimeOfDay. Buffer branch: decode at address.
    /// </summary>
    public TimeSpan ReadTimeOfDayAt(int address)
    {
        TimeSpan rResult = default(TimeSpan);
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadTimeOfDay();
        }
        else
        {
            rResult = PlcBytes.ReadTimeOfDay(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// In the buffer branch, elements are GetSize(TimeOfDay) apart, starting at Position.
    /// </summary>
    public TimeSpan[] ReadTimeOfDayArray(int length)
    {
        TimeSpan[] result = new TimeSpan[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadTimeOfDay();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = PlcType.GetSize(PlcTypeCode.TimeOfDay);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadTimeOfDay(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// In the buffer branch, element i is decoded at address + i * GetSize(TimeOfDay).
    /// </summary>
    public TimeSpan[] ReadTimeOfDayArrayAt(int address, int length)
    {
        TimeSpan[] result = new TimeSpan[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadTimeOfDayArray(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.TimeOfDay);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadTimeOfDay(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The width comes from PlcType.GetSize(Word); decoding is done by PlcBytes.ReadUInt16.
    /// </summary>
    public override ushort ReadUInt16()
    {
        ushort rResult = 0;
        if (buffer == null)
        {
            int size = PlcType.GetSize(PlcTypeCode.Word);
            byte[] value = this.ReadBytes(size);
            rResult = PlcBytes.ReadUInt16(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadUInt16(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadUInt16. Buffer branch: decode at address.
    /// </summary>
    public ushort ReadUInt16At(int address)
    {
        ushort rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadUInt16();
        }
        else
        {
            rResult = PlcBytes.ReadUInt16(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// In the buffer branch, elements are GetSize(Word) apart, starting at the unmoved Position.
    /// </summary>
    public ushort[] ReadUInt16Array(int length)
    {
        ushort[] result = new ushort[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadUInt16();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = PlcType.GetSize(PlcTypeCode.Word);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadUInt16(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// In the buffer branch, element i is decoded at address + i * GetSize(Word).
    /// </summary>
    public ushort[] ReadUInt16ArrayAt(int address, int length)
    {
        ushort[] result = new ushort[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadUInt16Array(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.Word);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadUInt16(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// The width comes from PlcType.GetSize(DWord); decoding is done by PlcBytes.ReadUInt32.
    /// </summary>
    public override uint ReadUInt32()
    {
        uint rResult = 0;
        if (buffer == null)
        {
            int size = PlcType.GetSize(PlcTypeCode.DWord);
            byte[] value = this.ReadBytes(size);
            rResult = PlcBytes.ReadUInt32(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadUInt32(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadUInt32. Buffer branch: decode at address.
    /// </summary>
    public uint ReadUInt32At(int address)
    {
        uint rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadUInt32();
        }
        else
        {
            rResult = PlcBytes.ReadUInt32(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// In the buffer branch, elements are GetSize(DWord) apart, starting at Position.
    /// </summary>
    public uint[] ReadUInt32Array(int length)
    {
        uint[] result = new uint[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadUInt32();
            }
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.DWord);
            int startIndex = (int)this.BaseStream.Position;
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadUInt32(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// In the buffer branch, element i is decoded at address + i * GetSize(DWord).
    /// </summary>
    public uint[] ReadUInt32ArrayAt(int address, int length)
    {
        uint[] result = new uint[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadUInt32Array(length);
        }
        else
        {
            int typeSize = PlcType.GetSize(PlcTypeCode.DWord);
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadUInt32(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Uses a fixed width of 8 bytes, like ReadInt64.
    /// </summary>
    public override ulong ReadUInt64()
    {
        ulong rResult = 0;
        if (buffer == null)
        {
            byte[] value = this.ReadBytes(8);
            rResult = PlcBytes.ReadUInt64(value, 0);
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            rResult = PlcBytes.ReadUInt64(buffer, startIndex);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Stream branch: seek to address and call ReadUInt64. Buffer branch: decode at address.
    /// </summary>
    public ulong ReadUInt64At(int address)
    {
        ulong rResult = 0;
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            rResult = this.ReadUInt64();
        }
        else
        {
            rResult = PlcBytes.ReadUInt64(buffer, address);
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// The buffer branch steps 8 bytes per element from Position.
    /// </summary>
    public ulong[] ReadUInt64Array(int length)
    {
        ulong[] result = new ulong[length];
        if (buffer == null)
        {
            for (int i = 0; i < length; i++)
            {
                result[i] = this.ReadUInt64();
            }
        }
        else
        {
            int startIndex = (int)this.BaseStream.Position;
            int typeSize = 8;
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadUInt64(buffer, startIndex + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Elements are 8 bytes apart: address 0 with length 2 reads at 0 and 8.
    /// </summary>
    public ulong[] ReadUInt64ArrayAt(int address, int length)
    {
        ulong[] result = new ulong[length];
        if (buffer == null)
        {
            this.BaseStream.Seek(address, SeekOrigin.Begin);
            result = this.ReadUInt64Array(length);
        }
        else
        {
            int typeSize = 8;
            for (int i = 0; i < length; i++)
            {
                result[i] = PlcBytes.ReadUInt64(buffer, address + i * typeSize);
            }
        }
        this.bitIndex = -1;
        return result;
    }

    /// <summary>
    /// Returns the next byte's value, from 0 to 255, by way of ReadChar. In stream mode, at the end
    /// of the stream base.ReadByte throws EndOfStreamException instead of this method returning -1.
    /// </summary>
    public override int Read()
    {
        return this.ReadChar();
    }

    /// <summary>
    /// The parameter named buffer hides the field, so the field is reached through this.buffer. The
    /// buffer branch copies count bytes from Position, returns count and leaves Position where it
    /// is; Array.Copy throws if either range is too short.
    /// </summary>
    public override int Read(byte[] buffer, int index, int count)
    {
        int rResult = 0;
        if (this.buffer == null)
        {
            rResult = base.Read(buffer, index, count);
        }
        else
        {
            int position = (int)this.BaseStream.Position;
            Array.Copy(this.buffer, position, buffer, index, count);
            rResult = count;
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Copies count bytes from Position and widens each one to a char, so count means both bytes
    /// read and chars written.
    /// </summary>
    public override int Read(char[] buffer, int index, int count)
    {
        int rResult = 0;
        if (this.buffer == null)
        {
            rResult = base.Read(buffer, index, count);
        }
        else
        {
            int position = (int)this.BaseStream.Position;
            byte[] bytes = new byte[count];
            Array.Copy(this.buffer, position, bytes, 0, count);
            Array.Copy(Array.ConvertAll<byte, char>(bytes, b => (char)b), 0, buffer, index, count);
            rResult = count;
        }
        this.bitIndex = -1;
        return rResult;
    }

    /// <summary>
    /// Routes every ReadBytes call made in this class, including the stream branches of the value
    /// readers, into ReadByteBlock.
    /// </summary>
    public override byte[] ReadBytes(int count)
    {
        return this.ReadByteBlock(count);
    }

    /// <summary>
    /// Routes ReadChars into ReadCharBlock, so counts are in bytes and each byte maps to one char.
    /// </summary>
    public override char[] ReadChars(int count)
    {
        return this.ReadCharBlock(count);
    }
}
