/*
 * Writes typed values into a byte image held by a stream, either at the current position or at an
 * absolute byte offset (the At methods). WriteValue reads a PlcType's type code and address and
 * calls the matching scalar or array At method. Most methods take one of two paths. When the
 * constructor got the MemoryStream's backing array, bytes are copied straight into that array and
 * the stream position is left alone; otherwise they go through the stream, with a seek first for
 * At methods. Multi-byte encodings come from the PlcBytes encoders, while chars and sbytes become
 * one byte each. Bit writes share bitIndex so that successive booleans pack into the same byte,
 * and every non-bit write resets it to -1.
 */
using System;
using System.IO;
using System.Dynamic;


using WelveTia.Advanced;


/// <summary>
/// Derives from BinaryWriter so that stream mode can hand encoded bytes to base.Write, which
/// reaches BinaryWriter's own output and not the overrides below. Encoder calls are written
/// global::PlcBytes because this class declares a method named PlcBytes, and inside the class that
/// simple name would find the method rather than the encoder type.
/// </summary>
internal sealed class PlcWriter : BinaryWriter
{

    /// <summary>
    /// Bit offset of the next bit, counted from the byte where the current run of bits began; bit
    /// offset % 8 gives the bit inside a byte. -1 means no run is active, so the next bit starts at
    /// bit 0 of the current byte.
    /// </summary>
    private int bitIndex = -1;
    /// <summary>
    /// When set, this is the stream's own array, so assigning into it changes the stream's contents
    /// directly without moving Position or changing Length.
    /// </summary>
    private byte[] buffer = null;

    /// <summary>
    /// Used only by Write(bool), to fetch the byte a single bit is about to be patched into.
    /// </summary>
    private PlcDataReader reader = null;


    /// <summary>
    /// In stream mode, the At methods and bit writes seek on the stream, so they need a seekable
    /// stream, and bit writes also read back through the reader.
    /// </summary>
    public PlcWriter(Stream stream) : base(stream)
    {
        // GetBuffer returns the whole internal array, including capacity past Length. Buffer-mode
        // writes inside that capacity succeed without growing Length; writes past it throw. For a
        // MemoryStream without a publicly visible buffer or any other stream, buffer stays null
        // and every method uses stream mode.
        try
        {
            this.buffer = (stream as MemoryStream)?.GetBuffer();
        }
        catch (UnauthorizedAccessException)
        {
            this.buffer = null;
        }
        // The reader wraps the same stream, so a bit write reads the very byte it then rewrites.
        this.reader = new PlcDataReader(stream);
    }


    /// <summary>
    /// Routes one value or array to the At method for the type code, with the address's byte number
    /// as the absolute offset; the bit number is read only for Bool. The object must box exactly
    /// the type the case casts to: unboxing does not convert, so a boxed int given for the Int case
    /// (which casts to short) throws InvalidCastException. A type code with no case falls out of
    /// the switch and writes nothing.
    /// </summary>
    public void WriteValue(PlcType type, object value)
    {
        PlcAddress PlcAddress = type.Address;
        int byteNumber = PlcAddress.ByteNumber;
        int bitNumber;
        PlcTypeCode TypeCode = type.TypeCode;

        switch (TypeCode)
        {
            case PlcTypeCode.Bool:
                bitNumber = PlcAddress.BitNumber;
                // Either flag picks the array path, so a scalar value with IsArray set fails the
                // array cast and throws.
                if (type.IsArray || value is Array)
                {
                    this.WriteBitsAt(byteNumber, bitNumber, (bool[])value);
                }
                else
                {
                    this.WriteBitAt(byteNumber, bitNumber, (bool)value);
                }
                break;
            case PlcTypeCode.Byte:
                if (type.IsArray || value is Array)
                {
                    this.WriteBytesAt(byteNumber, (byte[])value);
                }
                else
                {
                    this.WriteByteAt(byteNumber, (byte)value);
                }
                break;
            case PlcTypeCode.Char:
                if (type.IsArray || value is Array)
                {
                    this.WriteCharsAt(byteNumber, (char[])value);
                }
                else
                {
                    this.WriteCharAt(byteNumber, (char)value);
                }
                break;
            case PlcTypeCode.Int:
                if (type.IsArray || value is Array)
                {
                    this.WriteShortsAt(byteNumber, (short[])value);
                }
                else
                {
                    this.WriteShortAt(byteNumber, (short)value);
                }
                break;
            case PlcTypeCode.DInt:
                if (type.IsArray || value is Array)
                {
                    this.WriteIntsAt(byteNumber, (int[])value);
                }
                else
                {
                    this.WriteIntAt(byteNumber, (int)value);
                }
                break;
            case PlcTypeCode.LInt:
                if (type.IsArray || value is Array)
                {
                    this.WriteLongsAt(byteNumber, (long[])value);
                }
                else
                {
                    this.WriteLongAt(byteNumber, (long)value);
                }
                break;
            case PlcTypeCode.Word:
                if (type.IsArray || value is Array)
                {
                    this.WriteUShortsAt(byteNumber, (ushort[])value);
                }
                else
                {
                    this.WriteUShortAt(byteNumber, (ushort)value);
                }
                break;
            case PlcTypeCode.DWord:
                if (type.IsArray || value is Array)
                {
                    this.WriteUIntsAt(byteNumber, (uint[])value);
                }
                else
                {
                    this.WriteUIntAt(byteNumber, (uint)value);
                }
                break;
            case PlcTypeCode.LWord:
                if (type.IsArray || value is Array)
                {
                    this.WriteULongsAt(byteNumber, (ulong[])value);
                }
                else
                {
                    this.WriteULongAt(byteNumber, (ulong)value);
                }
                break;
            case PlcTypeCode.Real:
                if (type.IsArray || value is Array)
                {
                    this.WriteFloatsAt(byteNumber, (float[])value);
                }
                else
                {
                    this.WriteFloatAt(byteNumber, (float)value);
                }
                break;
            case PlcTypeCode.LReal:
                if (type.IsArray || value is Array)
                {
                    this.WriteDoublesAt(byteNumber, (double[])value);
                }
                else
                {
                    this.WriteDoubleAt(byteNumber, (double)value);
                }
                break;
            // Double values are narrowed to float and written with the Real encoder, so they take
            // the Real layout. Values beyond float range become infinity and others round, for
            // example 0.1 becomes 0.100000001490116.
            case PlcTypeCode.Double:
                if (type.IsArray || value is Array)
                {
                    value = Array.ConvertAll<double, float>((double[])value, delegate (double item)
                    {
                        return (float)item;
                    });
                    this.WriteFloatsAt(byteNumber, (float[])value);
                }
                else
                {
                    // The boxed value is unboxed as double first and then narrowed; a direct
                    // (float) cast on the boxed double would throw.
                    this.WriteFloatAt(byteNumber, (float)(double)value);
                }
                break;
            // A string array is cast whole, so an object[] holding strings fails the cast even
            // though every element is a string.
            case PlcTypeCode.String:
                if (type.IsArray || value is Array)
                {
                    this.WriteStringsAt(byteNumber, (string[])value);
                }
                else
                {
                    this.WriteStringAt(byteNumber, (string)value);
                }
                break;
            // The three date codes share one encoder and differ only in the precision passed to
            // it.
            case PlcTypeCode.Date:
                if (type.IsArray || value is Array)
                {
                    this.WriteDatesAt(byteNumber, (DateTime[])value, PlcDatePrecision.Date);
                }
                else
                {
                    this.WriteDateAt(byteNumber, (DateTime)value, PlcDatePrecision.Date);
                }
                break;
            case PlcTypeCode.DateTime:
                if (type.IsArray || value is Array)
                {
                    this.WriteDatesAt(byteNumber, (DateTime[])value, PlcDatePrecision.DateTime);
                }
                else
                {
                    this.WriteDateAt(byteNumber, (DateTime)value, PlcDatePrecision.DateTime);
                }
                break;
            case PlcTypeCode.DateTimeLong:
                if (type.IsArray || value is Array)
                {
                    this.WriteDatesAt(byteNumber, (DateTime[])value, PlcDatePrecision.DateTimeLong);
                }
                else
                {
                    this.WriteDateAt(byteNumber, (DateTime)value, PlcDatePrecision.DateTimeLong);
                }
                break;
            // Time, TimeOfDay and S5Time likewise share WriteTime/WriteTimesAt and differ only in
            // precision.
            case PlcTypeCode.Time:
                if (type.IsArray || value is Array)
                {
                    this.WriteTimesAt(byteNumber, (TimeSpan[])value, PlcTimePrecision.Time);
                }
                else
                {
                    this.WriteTimeAt(byteNumber, (TimeSpan)value, PlcTimePrecision.Time);
                }
                break;

            case PlcTypeCode.TimeOfDay:
                if (type.IsArray || value is Array)
                {
                    this.WriteTimesAt(byteNumber, (TimeSpan[])value, PlcTimePrecision.TimeOfDay);
                }
                else
                {
                    this.WriteTimeAt(byteNumber, (TimeSpan)value, PlcTimePrecision.TimeOfDay);
                }
                break;

            case PlcTypeCode.S5Time:
                if (type.IsArray || value is Array)
                {
                    this.WriteTimesAt(byteNumber, (TimeSpan[])value, PlcTimePrecision.S5Time);
                }
                else
                {
                    this.WriteTimeAt(byteNumber, (TimeSpan)value, PlcTimePrecision.S5Time);
                }
                break;
        }
    }


    /// <summary>
    /// Sets or clears one bit in the byte at the current stream position. It always goes through
    /// the stream, even when buffer is set, and the bit inside the byte is bitIndex % 8.
    /// </summary>
    public override void Write(bool value)
    {
        byte data = 0;
        // With no run active, the run starts at bit 0 of the byte under the stream position.
        if (bitIndex == -1)
        {
            bitIndex = 0;
        }
        // The reader advances the stream in stream mode only, so the position is set back to
        // where it was and the byte read is the byte written.
        long position = BaseStream.Position;
        data = this.reader.ReadByte();
        BaseStream.Position = position;
        // shift takes the old bitIndex and bitIndex then moves on, so bitIndex 5 gives mask 0x20
        // and leaves bitIndex at 6.
        int mask = 1, shift = (bitIndex++) % 8;
        if (value == true)
        {
            data = (byte)(data | (mask << shift));
        }
        else
        {
            data = (byte)(data & ~(mask << shift));
        }
        // base.Write reaches BinaryWriter's byte output directly; the Write(byte) override would
        // reset bitIndex to -1 and end the run.
        base.Write(data);
        // Writing moved the stream one byte on. It is moved back unless bit 7 was just written, so
        // the next bit lands in the same byte. After bit 7, bitIndex is 8 and 8 % 8 is 0, so the
        // position stays on the next byte, where bit 8 is written as bit 0.
        if (bitIndex % 8 != 0)
        {
            BaseStream.Seek(-1, SeekOrigin.Current);
        }
    }

    /// <summary>
    /// bitNumber may exceed 7. The byte is byteNumber + bitNumber / 8 and the bit is bitNumber % 8,
    /// so byte 2, bit 10 patches bit 2 of byte 3.
    /// </summary>
    public void WriteBitAt(int byteNumber, int bitNumber, bool value)
    {
        this.bitIndex = bitNumber;
        if (this.buffer == null)
        {
            // Stream mode seeks to the target byte and lets Write(bool) read, patch and write back
            // that byte, using bitIndex as just set.
            BaseStream.Seek(byteNumber + this.bitIndex / 8, SeekOrigin.Begin);
            Write(value);
        }
        else
        {
            // Buffer mode patches the array in place. The stream position does not change, and
            // bitIndex ends one past the bit written.
            int offset = byteNumber + this.bitIndex / 8;
            byte data = this.buffer[offset];
            int mask = 1, shift = (this.bitIndex++) % 8;
            if (value == true)
            {
                data = (byte)(data | (mask << shift));
            }
            else
            {
                data = (byte)(data & ~(mask << shift));
            }
            this.buffer[offset] = data;
        }
    }

    /// <summary>
    /// Writes the bits one after another through Write(bool), carrying on from bitIndex. For
    /// example, ten bits from bit 0 fill bits 0–7 of the current byte and bits 0–1 of the next, and
    /// the stream is left on that second byte. An empty array writes nothing and leaves bitIndex as
    /// it was.
    /// </summary>
    public void WriteBits(bool[] values)
    {
        int index = 0;
        while (index < values.Length)
        {
            Write(values[index]);
            index++;
        }
    }

    public void WriteBitsAt(int byteNumber, int bitNumber, bool[] values)
    {
        this.bitIndex = bitNumber;
        if (this.buffer == null)
        {
            // Stream mode seeks to the byte that holds the first bit; WriteBits then carries
            // bitIndex across byte boundaries, moving the stream one byte on after each bit 7.
            BaseStream.Seek(byteNumber + this.bitIndex / 8, SeekOrigin.Begin);
            this.WriteBits(values);
        }
        else
        {
            byte data;
            int valueIndex = 0;
            // end is the bit offset just after the last value. For example, bitNumber 6 with three
            // values writes bits 6 and 7 of byteNumber and bit 0 of byteNumber + 1, and bitIndex
            // finishes at 9, not reset.
            int end = this.bitIndex + values.Length;
            while (this.bitIndex < end)
            {
                int offset = byteNumber + this.bitIndex / 8;
                data = this.buffer[offset];
                int mask = 1 << (this.bitIndex % 8);
                if (values[valueIndex++] == true)
                {
                    data = (byte)(data | mask);
                }
                else
                {
                    data = (byte)(data & ~mask);
                }
                this.buffer[offset] = data;
                this.bitIndex++;
            }
        }
    }

    /// <summary>
    /// In buffer mode the byte goes to buffer[Position] and Position is left where it is. In stream
    /// mode the byte is written and the position moves on by one.
    /// </summary>
    public override void Write(byte value)
    {
        if (this.buffer == null)
        {
            base.Write(value);
        }
        else
        {
            int position = (int)BaseStream.Position;
            this.buffer[position] = value;
        }
        // Any non-bit write ends a bit run, so a following Write(bool) starts again at bit 0 of
        // whatever byte the stream is on.
        bitIndex = -1;
    }

    /// <summary>
    /// byteNumber is an absolute offset from the start of the stream or of the array in both modes,
    /// whatever the current position is.
    /// </summary>
    public void WriteByteAt(int byteNumber, byte value)
    {
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(value);
        }
        else
        {
            this.buffer[byteNumber] = value;
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// A null array throws in both paths. An empty array writes nothing but still resets bitIndex.
    /// </summary>
    public override void Write(byte[] values)
    {
        if (this.buffer == null)
        {
            base.Write(values);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(values, 0, this.buffer, position, values.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Buffer mode copies values.Length bytes from byteNumber on; a range beyond the array's
    /// capacity makes Array.Copy throw before anything is copied.
    /// </summary>
    public void WriteBytesAt(int byteNumber, byte[] values)
    {
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(values);
        }
        else
        {
            Array.Copy(values, 0, this.buffer, byteNumber, values.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Each char becomes one byte holding only its low eight bits, with no text encoding. 'A'
    /// (0x41) stays 0x41 and U+20AC becomes 0xAC, unlike BinaryWriter's own char output, which goes
    /// through its encoding.
    /// </summary>
    public override void Write(char value)
    {
        if (this.buffer == null)
        {
            base.Write((byte)value);
        }
        else
        {
            int position = (int)BaseStream.Position;
            this.buffer[position] = (byte)value;
        }
        bitIndex = -1;
    }

    /// <summary>
    /// Applies the same one-byte narrowing as Write(char), at an absolute offset.
    /// </summary>
    public void WriteCharAt(int byteNumber, char value)
    {
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write((byte)value);
        }
        else
        {
            this.buffer[byteNumber] = (byte)value;
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// The chars are first narrowed into a new byte array, so n chars take exactly n bytes on
    /// either path.
    /// </summary>
    public override void Write(char[] values)
    {
        byte[] bytes = Array.ConvertAll<char, byte>(values, delegate (char item)
        {
            return (byte)item;
        });
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Narrows the chars as Write(char[]) does, then places them at byteNumber; a null array throws
    /// inside ConvertAll before anything is written.
    /// </summary>
    public void WriteCharsAt(int byteNumber, char[] values)
    {
        byte[] bytes = Array.ConvertAll<char, byte>(values, delegate (char item)
        {
            return (byte)item;
        });
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// The number of bytes written is whatever PlcBytes.WriteDate returns for the chosen precision.
    /// </summary>
    public void WriteDate(DateTime value, PlcDatePrecision precision)
    {
        byte[] bytes = global::PlcBytes.WriteDate(value, precision);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Encodes once and then either seeks and writes, or copies into the array at byteNumber.
    /// </summary>
    public void WriteDateAt(int byteNumber, DateTime value, PlcDatePrecision precision)
    {
        byte[] bytes = global::PlcBytes.WriteDate(value, precision);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Each value is encoded separately and the encodings are laid end to end. In buffer mode a
    /// local cursor starts at Position and advances by each encoding's length, while Position
    /// itself stays put.
    /// </summary>
    public void WriteDates(DateTime[] values, PlcDatePrecision precision)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteDate(values[index], precision);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position, index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteDate(values[index], precision);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// byteNumber is reused as the running offset, so the second date starts at byteNumber plus the
    /// length of the first encoding.
    /// </summary>
    public void WriteDatesAt(int byteNumber, DateTime[] values, PlcDatePrecision precision)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteDate(values[index], precision);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteDate(values[index], precision);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Decimal is converted to double and written by the Write(double) override, so it takes the
    /// double layout rather than BinaryWriter's 16-byte decimal. The conversion rounds to the
    /// nearest double, which for 0.1m is 0.1000000000000000055511151231257827.
    /// </summary>
    public override void Write(Decimal value)
    {
        Write((double)value);
    }

    /// <summary>
    /// Takes the same decimal-to-double path as Write(Decimal), at an absolute offset.
    /// </summary>
    public void WriteDecimalAt(int byteNumber, Decimal value)
    {
        this.WriteDoubleAt(byteNumber, (double)value);
    }

    /// <summary>
    /// Converts the whole array first and then writes the doubles contiguously from the current
    /// position.
    /// </summary>
    public void WriteDecimals(Decimal[] values)
    {
        double[] doubles = Array.ConvertAll<decimal, double>(values, delegate (decimal item)
        {
            return (double)item;
        });
        this.WriteDoubles(doubles);
    }

    /// <summary>
    /// Converts to a double array and places it at byteNumber, with one double encoding per
    /// element.
    /// </summary>
    public void WriteDecimalsAt(int byteNumber, Decimal[] values)
    {
        double[] doubles = Array.ConvertAll<decimal, double>(values, delegate (decimal item)
        {
            return (double)item;
        });
        this.WriteDoublesAt(byteNumber, doubles);
    }

    /// <summary>
    /// Encodes with PlcBytes.WriteDouble rather than BinaryWriter's own double output, so the byte
    /// order is the encoder's.
    /// </summary>
    public override void Write(double value)
    {
        byte[] bytes = global::PlcBytes.WriteDouble(value);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Writes one double encoding at an absolute offset in either mode.
    /// </summary>
    public void WriteDoubleAt(int byteNumber, double value)
    {
        byte[] bytes = global::PlcBytes.WriteDouble(value);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// In stream mode BinaryWriter moves the position on after each encoding; in buffer mode the
    /// loop keeps its own offset, starting from Position.
    /// </summary>
    public void WriteDoubles(double[] values)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteDouble(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteDouble(values[index]);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// The elements are contiguous. If WriteDouble yields eight bytes, values placed from
    /// byteNumber 20 occupy 20–27, then 28–35, and so on.
    /// </summary>
    public void WriteDoublesAt(int byteNumber, double[] values)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteDouble(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteDouble(values[index]);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Uses the Int16 encoder; this is the method behind the Int type code's sequential form.
    /// </summary>
    public override void Write(short value)
    {
        byte[] bytes = global::PlcBytes.WriteInt16(value);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for the Int type code in WriteValue; the value goes to byteNumber in the encoder's
    /// byte order.
    /// </summary>
    public void WriteShortAt(int byteNumber, short value)
    {
        byte[] bytes = global::PlcBytes.WriteInt16(value);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Writes each short in array order; an empty array leaves the stream and array untouched apart
    /// from resetting bitIndex.
    /// </summary>
    public void WriteShorts(short[] values)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt16(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt16(values[index]);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Each element starts where the previous encoding ended, with byteNumber advanced by that
    /// encoding's length.
    /// </summary>
    public void WriteShortsAt(int byteNumber, short[] values)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt16(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt16(values[index]);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Writes one Int32 encoding at the current position; in buffer mode Position is not advanced.
    /// </summary>
    public override void Write(int value)
    {
        byte[] bytes = global::PlcBytes.WriteInt32(value);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for the DInt type code in WriteValue.
    /// </summary>
    public void WriteIntAt(int byteNumber, int value)
    {
        byte[] bytes = global::PlcBytes.WriteInt32(value);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Writes an int array from the current position, the sequential counterpart of WriteIntsAt.
    /// Because of this method's name, every encoder call in the class is qualified with global::.
    /// </summary>
    public void PlcBytes(int[] values)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt32(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt32(values[index]);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for DInt arrays; each element's slot follows the previous one directly.
    /// </summary>
    public void WriteIntsAt(int byteNumber, int[] values)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt32(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt32(values[index]);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Writes one Int64 encoding at the current position.
    /// </summary>
    public override void Write(long value)
    {
        byte[] bytes = global::PlcBytes.WriteInt64(value);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for the LInt type code in WriteValue.
    /// </summary>
    public void WriteLongAt(int byteNumber, long value)
    {
        byte[] bytes = global::PlcBytes.WriteInt64(value);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Lays the longs end to end from the current position.
    /// </summary>
    public void WriteLongs(long[] values)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt64(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt64(values[index]);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for LInt arrays. If WriteInt64 yields eight bytes, three values at byteNumber 0 fill
    /// bytes 0–23.
    /// </summary>
    public void WriteLongsAt(int byteNumber, long[] values)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt64(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteInt64(values[index]);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// How long and how laid out the encoding is comes from PlcBytes.WriteTime and depends on the
    /// precision.
    /// </summary>
    public void WriteTime(TimeSpan value, PlcTimePrecision precision)
    {
        byte[] bytes = global::PlcBytes.WriteTime(value, precision);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for the Time, TimeOfDay and S5Time codes, which differ only in the precision passed
    /// here.
    /// </summary>
    public void WriteTimeAt(int byteNumber, TimeSpan value, PlcTimePrecision precision)
    {
        byte[] bytes = global::PlcBytes.WriteTime(value, precision);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Encodes each TimeSpan with the same precision and lays them end to end.
    /// </summary>
    public void WriteTimes(TimeSpan[] values, PlcTimePrecision precision)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteTime(values[index], precision);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteTime(values[index], precision);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Each encoding is placed directly after the previous one, with byteNumber advancing by each
    /// encoding's length.
    /// </summary>
    public void WriteTimesAt(int byteNumber, TimeSpan[] values, PlcTimePrecision precision)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteTime(values[index], precision);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteTime(values[index], precision);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// The cast keeps the two's-complement bits, so -1 becomes 0xFF and -128 becomes 0x80.
    /// </summary>
    public override void Write(sbyte value)
    {
        if (this.buffer == null)
        {
            base.Write((byte)value);
        }
        else
        {
            int position = (int)BaseStream.Position;
            this.buffer[position] = (byte)value;
        }
        bitIndex = -1;
    }

    /// <summary>
    /// Applies the same bit-preserving sbyte-to-byte cast at an absolute offset.
    /// </summary>
    public void WriteSByteAt(int byteNumber, sbyte value)
    {
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write((byte)value);
        }
        else
        {
            this.buffer[byteNumber] = (byte)value;
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Converts every element with the same cast into a new array, so n values take n bytes.
    /// </summary>
    public void WriteSBytes(sbyte[] values)
    {
        byte[] bytes = Array.ConvertAll<sbyte, byte>(values, delegate (sbyte item)
        {
            return (byte)item;
        });
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Narrows the whole array first, then writes it at byteNumber in one copy or one stream write.
    /// </summary>
    public void WriteSBytesAt(int byteNumber, sbyte[] values)
    {
        byte[] bytes = Array.ConvertAll<sbyte, byte>(values, delegate (sbyte item)
        {
            return (byte)item;
        });
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Uses the Single encoder, which is also what the Real and Double type codes end up calling.
    /// </summary>
    public override void Write(float value)
    {
        byte[] bytes = global::PlcBytes.WriteSingle(value);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for scalar Real and Double values from WriteValue.
    /// </summary>
    public void WriteFloatAt(int byteNumber, float value)
    {
        byte[] bytes = global::PlcBytes.WriteSingle(value);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Writes each float in array order from the current position.
    /// </summary>
    public void WriteFloats(float[] values)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteSingle(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteSingle(values[index]);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for Real arrays, and for Double arrays after they have been narrowed to float.
    /// </summary>
    public void WriteFloatsAt(int byteNumber, float[] values)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteSingle(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteSingle(values[index]);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// The bytes are whatever PlcBytes.WriteString returns; BinaryWriter's own length-prefixed
    /// string format is not used.
    /// </summary>
    public override void Write(string value)
    {
        byte[] bytes = global::PlcBytes.WriteString(value);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for the String type code in WriteValue.
    /// </summary>
    public void WriteStringAt(int byteNumber, string value)
    {
        byte[] bytes = global::PlcBytes.WriteString(value);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// No padding is added here, so each string's slot is exactly the length of its own encoding
    /// and the next string starts right after it.
    /// </summary>
    public void WriteStrings(string[] values)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteString(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteString(values[index]);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// byteNumber advances by each string's encoded length, so strings of different lengths pack
    /// tightly one after another.
    /// </summary>
    public void WriteStringsAt(int byteNumber, string[] values)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteString(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteString(values[index]);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Uses the UInt16 encoder for the Word layout's sequential form.
    /// </summary>
    public override void Write(ushort value)
    {
        byte[] bytes = global::PlcBytes.WriteUInt16(value);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for the Word type code in WriteValue.
    /// </summary>
    public void WriteUShortAt(int byteNumber, ushort value)
    {
        byte[] bytes = global::PlcBytes.WriteUInt16(value);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Lays the ushorts end to end from the current position.
    /// </summary>
    public void WriteUShorts(ushort[] values)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt16(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt16(values[index]);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for Word arrays; elements follow one another with no gaps.
    /// </summary>
    public void WriteUShortsAt(int byteNumber, ushort[] values)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt16(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt16(values[index]);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Writes one UInt32 encoding at the current position.
    /// </summary>
    public override void Write(uint value)
    {
        byte[] bytes = global::PlcBytes.WriteUInt32(value);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for the DWord type code in WriteValue.
    /// </summary>
    public void WriteUIntAt(int byteNumber, uint value)
    {
        byte[] bytes = global::PlcBytes.WriteUInt32(value);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Writes each uint in array order; in buffer mode Position does not move.
    /// </summary>
    public void WriteUInts(uint[] values)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt32(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt32(values[index]);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for DWord arrays, with byteNumber serving as the running cursor.
    /// </summary>
    public void WriteUIntsAt(int byteNumber, uint[] values)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt32(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt32(values[index]);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Writes one UInt64 encoding at the current position.
    /// </summary>
    public override void Write(ulong value)
    {
        byte[] bytes = global::PlcBytes.WriteUInt64(value);
        if (this.buffer == null)
        {
            base.Write(bytes);
        }
        else
        {
            int position = (int)BaseStream.Position;
            Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for the LWord type code in WriteValue.
    /// </summary>
    public void WriteULongAt(int byteNumber, ulong value)
    {
        byte[] bytes = global::PlcBytes.WriteUInt64(value);
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            base.Write(bytes);
        }
        else
        {
            Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Lays the ulongs end to end from the current position.
    /// </summary>
    public void WriteULongs(ulong[] values)
    {
        if (this.buffer == null)
        {
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt64(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            int position = (int)BaseStream.Position;
            int index;
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt64(values[index]);
                Array.Copy(bytes, 0, this.buffer, position, bytes.Length);
                position += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }

    /// <summary>
    /// Target for LWord arrays. Like every array writer, it leaves bitIndex at -1 even when the
    /// array is empty.
    /// </summary>
    public void WriteULongsAt(int byteNumber, ulong[] values)
    {
        int index;
        if (this.buffer == null)
        {
            BaseStream.Seek(byteNumber, SeekOrigin.Begin);
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt64(values[index]);
                base.Write(bytes);
            }
        }
        else
        {
            for (index = 0; index < values.Length; index++)
            {
                byte[] bytes = global::PlcBytes.WriteUInt64(values[index]);
                Array.Copy(bytes, 0, this.buffer, byteNumber, bytes.Length);
                byteNumber += bytes.Length;
            }
        }
        this.bitIndex = -1;
    }
}
