using System;
using System.IO;
using System.Diagnostics;



/// <summary>
/// Writes typed values in the byte order produced by NetworkByteCodec. When the output is a
/// MemoryStream that is not empty, values are copied straight into its internal array; otherwise
/// they go through the BinaryWriter base class. Every write except the single-bit paths resets
/// _bitOffset to -1, which ends any run of consecutive bits.
/// </summary>
sealed class PackedBinaryWriter : BinaryWriter
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _bitOffset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] _buffer;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BufferedBinaryReader _reader;
    

    /// <summary>
    /// Initializes a new instance of the <see cref="PackedBinaryWriter"/> class based on the specified stream.
    /// </summary>
    /// <param name="output">The output stream.</param>
    public PackedBinaryWriter(Stream output) : base(output)
    {
        // -1 means no bit run is in progress, so the next Write(bool) starts by reading a fresh
        // byte from the stream.
        _bitOffset = -1;
        // GetBuffer returns the MemoryStream's own array, so buffer-path writes change the stream
        // contents directly. Those writes never grow the array or update Length, so an offset past
        // the array's capacity throws IndexOutOfRangeException. An empty MemoryStream, and one
        // built over an array that is not publicly visible, is written through the stream instead,
        // which grows it.
        try
        {
            MemoryStream memory = output as MemoryStream;
            _buffer = memory != null && memory.Length > 0 ? memory.GetBuffer() : null;
        }
        catch (UnauthorizedAccessException)
        {
            _buffer = null;
        }
        // The reader shares the output stream so that a bit write can read the existing byte,
        // change one bit and write it back.
        _reader = new BufferedBinaryReader(output);
    }


    /// <summary>
    /// Write a value with the data type of the specified address.
    /// </summary>
    /// <param name="address">The address.</param>
    /// <param name="v">The value.</param>
    public void WriteTagged(Address2 address, object v)
    {
        // This is the byte part of the address. Only the Bool branch also uses the bit part.
        int offset = address.GetOffset().GetByteOffset();
        DataType valueType = address.GetDataType();

        #region Bool
        if (valueType == DataType.Bool)
        {
            int bitOffset = address.GetOffset().GetBitOffset();
            // The array path is taken if either the address or the value is an array. A value
            // whose runtime type does not match the cast throws InvalidCastException.
            if (address.IsArray() || v is Array)
            {
                this.WriteBitsAt(offset, bitOffset, (bool[])v);
                return;
            }
            this.WriteBitAt(offset, bitOffset, (bool)v);
            return;
        }
        #endregion
        #region Byte
        if (valueType == DataType.Byte)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteBytesAt(offset, (byte[])v);
                return;
            }
            this.WriteByteAt(offset, (byte)v);
            return;
        }
        #endregion
        #region Char
        if (valueType == DataType.Char)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteCharsAt(offset, (char[])v);
                return;
            }
            this.WriteCharAt(offset, (char)v);
            return;
        }
        #endregion
        #region Int
        if (valueType == DataType.Int)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteInt16sAt(offset, (Int16[])v);
                return;
            }
            this.WriteInt16At(offset, (Int16)v);
            return;
        }
        #endregion
        #region DInt
        if (valueType == DataType.DInt)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteInt32sAt(offset, (Int32[])v);
                return;
            }
            this.WriteInt32At(offset, (Int32)v);
            return;
        }
        #endregion
        #region LInt
        if (valueType == DataType.LInt)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteInt64sAt(offset, (Int64[])v);
                return;
            }
            this.WriteInt64At(offset, (Int64)v);
            return;
        }
        #endregion
        #region Word
        if (valueType == DataType.Word)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteUInt16sAt(offset, (UInt16[])v);
                return;
            }
            this.WriteUInt16At(offset, (UInt16)v);
            return;
        }
        #endregion
        #region DWord
        if (valueType == DataType.DWord)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteUInt32sAt(offset, (UInt32[])v);
                return;
            }
            this.WriteUInt32At(offset, (UInt32)v);
            return;
        }
        #endregion
        #region LWord
        if (valueType == DataType.LWord)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteUInt64sAt(offset, (UInt64[])v);
                return;
            }
            this.WriteUInt64At(offset, (UInt64)v);
            return;
        }
        #endregion
        #region Real
        if (valueType == DataType.Real)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteSinglesAt(offset, (float[])v);
                return;
            }
            this.WriteSingleAt(offset, (float)v);
            return;
        }
        #endregion
        #region LReal
        if (valueType == DataType.LReal)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteDoublesAt(offset, (double[])v);
                return;
            }
            this.WriteDoubleAt(offset, (double)v);
            return;
        }
        #endregion
        #region Double
        if (valueType == DataType.Double)
        {
            if (address.IsArray() || v is Array)
            {
                // The Double data type is stored as a 4-byte single, so precision is lost. For
                // example, 0.1 is written as the single nearest to 0.1, which is 0.100000001.
                v = Array.ConvertAll((double[])v,
                                     new Converter<double, float>(x => (float)x));
                this.WriteSinglesAt(offset, (float[])v);
                return;
            }
            this.WriteSingleAt(offset, (float)(double)v);
            return;
        }
        #endregion
        #region String
        if (valueType == DataType.String)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteStringsAt(offset, (String[])v);
                return;
            }
            this.WriteStringAt(offset, (String)v);
            return;
        }
        #endregion
        #region Date
        if (valueType == DataType.Date)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteDateTimesAt(offset, (DateTime[])v, DateTimeFormat.Date);
                return;
            }
            this.WriteDateTimeAt(offset, (DateTime)v, DateTimeFormat.Date);
            return;
        }
        #endregion
        #region DateTime
        if (valueType == DataType.DateTime)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteDateTimesAt(offset, (DateTime[])v, DateTimeFormat.DateTime);
                return;
            }
            this.WriteDateTimeAt(offset, (DateTime)v, DateTimeFormat.DateTime);
            return;
        }
        #endregion
        #region DateTimeLong
        if (valueType == DataType.DateTimeLong)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteDateTimesAt(offset, (DateTime[])v, DateTimeFormat.DateTimeLong);
                return;
            }
            this.WriteDateTimeAt(offset, (DateTime)v, DateTimeFormat.DateTimeLong);
            return;
        }
        #endregion
        #region Time
        if (valueType == DataType.Time)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteTimeSpansAt(offset, (TimeSpan[])v, TimeSpanFormat.Time);
                return;
            }
            this.WriteTimeSpanAt(offset, (TimeSpan)v, TimeSpanFormat.Time);
            return;
        }
        #endregion
        #region TimeOfDay
        if (valueType == DataType.TimeOfDay)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteTimeSpansAt(offset, (TimeSpan[])v, TimeSpanFormat.TimeOfDay);
                return;
            }
            this.WriteTimeSpanAt(offset, (TimeSpan)v, TimeSpanFormat.TimeOfDay);
            return;
        }
        #endregion
        #region S5Time
        if (valueType == DataType.S5Time)
        {
            if (address.IsArray() || v is Array)
            {
                this.WriteTimeSpansAt(offset, (TimeSpan[])v, TimeSpanFormat.S5Time);
                return;
            }
            // This is the last branch. A data type that matches none of the branches writes
            // nothing and does not throw.
            this.WriteTimeSpanAt(offset, (TimeSpan)v, TimeSpanFormat.S5Time);
        }
        #endregion
    }

    #region Independed from area types
    #region Bool
    /// <summary>
    /// Writes bool value as the next bit at the current position.
    /// </summary>
    /// <param name="value">Value to write.</param>
    public override void Write(bool value)
    {
        byte a = 0;
        if (_bitOffset == -1)
            _bitOffset = 0;
        else if (_bitOffset >= 8)
        {
            this.BaseStream.Seek(_bitOffset / 8, SeekOrigin.Current);
            _bitOffset %= 8;
        }
        {
            // ReadByte advances the stream by one byte in stream mode and not at all in buffer
            // mode, so the position is set back to where it was and base.Write replaces the same
            // byte instead of the next or the previous one. Past the end of the stream there is no
            // byte yet, so the bits start from zero.
            long position = this.BaseStream.Position;
            if (position < this.BaseStream.Length)
                a = _reader.ReadByte();
            this.BaseStream.Position = position;
        }

        // The shift picks a bit from 0 to 7 within the byte. For example, a bit offset of 9 gives
        // 9 % 8 = 1, so the mask is 1 << 1 = 0x02.
        int bitIdx = 1 << (_bitOffset % 8);
        if (value)
            a = (byte)(a | bitIdx);
        else
            a = (byte)(a & ~bitIdx);

        // base.Write(byte) writes to the stream and advances the position by one byte. It does not
        // go through the override below, which would reset _bitOffset.
        base.Write(a);
        // The stream stays on the same byte until its last bit has been written.
        if (++_bitOffset < 8)
            this.BaseStream.Seek(-1, SeekOrigin.Current);
        else
            _bitOffset = 0;
    }

    /// <summary>
    /// Writes bool value to the specified offset and section bit offset.
    /// </summary>
    /// <param name="offset">The offset in bytes.</param>
    /// <param name="bitOffset">The section bit offset.</param>
    /// <param name="value">Value to write.</param>
    public void WriteBitAt(int offset, int bitOffset, bool value)
    {
        // The caller's bit offset replaces any run already in progress.
        _bitOffset = bitOffset;

        if (_buffer == null)
        {
            // Stream path: seek to the byte offset, then use the bit-at-current-position logic.
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            this.Write(value);
        }
        else
        {
            // Whole multiples of 8 in the bit offset move to later bytes. For example, offset 4
            // with bit offset 11 addresses byte 5.
            int idx = offset + _bitOffset / 8;
            byte b = _buffer[idx];
            int bitIdx = 1 << (_bitOffset++ % 8);
            if (value)
                b = (byte)(b | bitIdx);
            else
                b = (byte)(b & ~bitIdx);
            _buffer[idx] = b;
        }
    }

    /// <summary>
    /// Writes the array of bool values.
    /// </summary>
    /// <param name="value">Value to write.</param>
    public void WriteBools(bool[] value)
    {
        for (int i = 0; i < value.Length; ++i)
            this.Write(value[i]);
    }

    /// <summary>
    /// Writes the array of bool values to the specified offset and section bit offset.
    /// </summary>
    /// <param name="offset">The offset in bytes.</param>
    /// <param name="bitOffset">The section bit offset.</param>
    /// <param name="value">Value to write.</param>
    public void WriteBitsAt(int offset, int bitOffset, bool[] value)
    {
        // The bit offset is counted from the byte at offset and may go beyond 7. The loop below
        // moves on to later bytes as it grows.
        _bitOffset = bitOffset;

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            this.WriteBools(value);
            return;
        }

        byte b;
        for (int i = 0; i < value.Length;)
        {
            int idx = offset + _bitOffset / 8;
            b = _buffer[idx];
            // Bit i of the array lands at bit offset + i. For example, offset 2, bit offset 6 and
            // three values set byte 2 bits 6 and 7, then byte 3 bit 0.
            int bitIdx = 1 << _bitOffset % 8;
            // Each bit is read, masked and written back, so neighbouring bits in the same byte
            // keep their values.
            if (value[i++])
                b = (byte)(b | bitIdx);
            else
                b = (byte)(b & ~bitIdx);
            _buffer[idx] = b;
            // _bitOffset is left at the position after the last bit written; it is not reset to
            // -1.
            ++_bitOffset;
        }
    }
    #endregion
    #region Byte
    /// <summary>
    /// Writes the 1 byte unsigned integer value in to the current stream and advances the stream position by one byte.
    /// </summary>
    /// <param name="value"></param>
    public override void Write(byte value)
    {
        // In the buffer path, the write goes to the byte at the current Position, and Position is
        // not advanced. Callers that write in sequence must move the stream themselves.
        if (_buffer == null)
            base.Write(value);
        else
        {
            // The position is cast to int because array indices are int. A stream positioned
            // beyond int.MaxValue would not fit.
            int pos = (int)this.BaseStream.Position;
            _buffer[pos] = value;
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Seeks specified position and writes the value as a series of bytes.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    public void WriteByteAt(int offset, byte value)
    {
        // In the stream path, the stream is left just after the written byte. In the buffer path,
        // the stream position is unchanged.
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(value);
        }
        else
        {
            _buffer[offset] = value;
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes an array of unsigned byte values to the current 
    /// stream and advances the stream position by the length of the array.
    /// </summary>
    /// <param name="value"></param>
    public override void Write(byte[] value)
    {
        if (_buffer == null)
        {
            base.Write(value);
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            // Array.Copy throws ArgumentException if the value runs past the end of the internal
            // array; nothing is copied in that case.
            Array.Copy(value, 0, _buffer, pos, value.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes an array of unsigned byte values to the specified stream and offset
    /// without changing the position of the stream.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    public void WriteBytesAt(int offset, byte[] value)
    {
        // Empty arrays write nothing, but the stream path still moves the position to offset.
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(value);
        }
        else
        {
            Array.Copy(value, 0, _buffer, offset, value.Length);
        }
        _bitOffset = -1;
    }
    #endregion
    #region Char
    /// <summary>
    /// Writes a 1-byte unsigned integer to the current position in the stream, 
    /// and advances the position of the stream by one byte.
    /// </summary>
    /// <param name="value">The character.</param>
    public override void Write(char value)
    {
        if (_buffer == null)
        {
            base.Write((byte)value);
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            _buffer[pos] = (byte)value;
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes a 1-byte unsigned integer to the specified position in the stream 
    /// without changing the position of the stream.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    public void WriteCharAt(int offset, char value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write((byte)value);
        }
        else
        {
            _buffer[offset] = (byte)value;
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified chars array to the current position in this stream, 
    /// and advances the position of the stream by the number of bytes written.
    /// </summary>
    /// <param name="value">The char array.</param>
    public override void Write(char[] value)
    {
        // Each char is cut to its low 8 bits. For example, U+00E9 stays 0xE9, but U+0141 becomes
        // 0x41.
        byte[] buf = Array.ConvertAll<char, byte>(value, x => (byte)x);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified chars array to the specified position in this stream 
    /// without changing the position of the stream.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The char array.</param>
    public void WriteCharsAt(int offset, char[] value)
    {
        // The same 8-bit truncation applies here as in Write(char[]).
        byte[] buf = Array.ConvertAll<char, byte>(value, x => (byte)x);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }
    #endregion
    #region DateTime
    /// <summary>
    /// Writes a DateTime variable value and format where and format
    /// is coded with the spezial dates format.
    /// </summary>
    /// <param name="value">Value to write.</param>
    /// <param name="format">Format of the DateTime (Date, DateTime or LDateTime(64Bit-DT)).</param>
    public void WriteDateTime(DateTime value, DateTimeFormat format)
    {
        // The encoded length depends on the format, so the copy uses buf.Length rather than a
        // fixed size.
        byte[] buf = NetworkByteCodec.ToBytes(value, format);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            var pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes a DateTime variable value and format where and format
    /// is coded with the spezial dates format.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">Value to write.</param>
    /// <param name="format">Format of the DateTime (Date, DateTime or LDateTime(64Bit-DT)).</param>
    public void WriteDateTimeAt(int offset, DateTime value, DateTimeFormat format)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value, format);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given DateTime value array and format where and format
    /// is coded with the spezial dates format.
    /// </summary>
    /// <param name="value">Array to write.</param>
    /// <param name="format">Format of the DateTime (Date, DateTime or LDateTime(64Bit-DT)).</param>
    public void WriteDateTimes(DateTime[] value, DateTimeFormat format)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i], format);
                base.Write(buf);
            }
        }
        else
        {
            // pos starts at the current stream position and moves by each encoded length, so the
            // elements are packed back to back. The stream position itself does not move.
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[j], format);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                // Advancing by buf.Length keeps variable-size encodings contiguous.
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given DateTime value array and format where and format
    /// is coded with the spezial dates format.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">Array to write.</param>
    /// <param name="format">Format of the DateTime (Date, DateTime or LDateTime(64Bit-DT)).</param>
    public void WriteDateTimesAt(int offset, DateTime[] value, DateTimeFormat format)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                var buf = NetworkByteCodec.ToBytes(value[i], format);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i], format);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                // offset is a parameter copy, so advancing it has no effect on the caller.
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region Decimal
    /// <summary>
    /// Writes a Decimal variable value and format where and format
    /// is coded with the spezial Real format.
    /// </summary>
    /// <param name="value">Value to write.</param>
    public override void Write(decimal value)
    {
        // A decimal is converted to double before encoding, so digits beyond double precision are
        // rounded.
        Write((double)value);
    }

    /// <summary>
    /// Writes a Decimal variable value and format where and format
    /// is coded with the spezial Real format.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">Value to write.</param>
    public void WriteDecimalAt(int offset, decimal value)
    {
        WriteDoubleAt(offset,(double)value);
    }

    /// <summary>
    /// Writes the Decimal array where and format
    /// is coded with the spezial Real format.
    /// </summary>
    /// <param name="value">The array.</param>
    public void WriteDecimals(decimal[] value)
    {
        // Each decimal is rounded to the nearest double before any bytes are written.
        double[] buf = Array.ConvertAll<decimal, double>(value, x => (double)x);
        WriteDoubles(buf);
    }

    /// <summary>
    /// Writes the Decimal array where and format
    /// is coded with the spezial Real format.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The array.</param>
    public void WriteDecimalsAt(int offset, decimal[] value)
    {
        double[] buf = Array.ConvertAll<decimal, double>(value, x => (double)x);
        WriteDoublesAt(offset, buf);
    }
    #endregion
    #region Double
    /// <summary>
    /// Writes a Double variable value and format where and format
    /// is coded with the spezial Real format.
    /// </summary>
    /// <param name="value">Value to write.</param>
    public override void Write(double value)
    {
        // The encoded bytes come from NetworkByteCodec, not from BinaryWriter's little-endian
        // layout.
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            var pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes a Double variable value and format where and format
    /// is coded with the spezial Real format at the specified position.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">Value to write.</param>
    public void WriteDoubleAt(int offset, double value)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given Double value array and format where and format
    /// is coded with the spezial Real format.
    /// </summary>
    /// <param name="value">Array to write.</param>
    public void WriteDoubles(double[] value)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            // Each element is placed at pos, and pos grows by the encoded size. For example, if
            // the codec yields 8 bytes per double, three values starting at 10 fill bytes 10 to
            // 33.
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[j]);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given Double value array and format where and format
    /// is coded with the spezial Real format.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">Array to write.</param>
    public void WriteDoublesAt(int offset, double[] value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region Int16
    /// <summary>
    /// Writes a Short variable value and format where and format
    /// is coded with the spezial Int format.
    /// </summary>
    /// <param name="value">Value to write.</param>
    public override void Write(short value)
    {
        // A short goes through the codec and base.Write(byte[]). It never uses
        // BinaryWriter.Write(short), so the codec's byte order applies.
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            var pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes a Short variable value and format where and format
    /// is coded with the spezial Int format at the specified position.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">Value to write.</param>
    public void WriteInt16At(int offset, short value)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given Short array.
    /// </summary>
    /// <param name="value">Array to write.</param>
    public void WriteInt16s(short[] value)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[j]);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given Short array.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">Array to write.</param>
    public void WriteInt16sAt(int offset, short[] value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                // For example, if the codec yields 2 bytes per value, offset 4 with three values
                // fills bytes 4 to 9.
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region Int32
    /// <summary>
    /// Writes a Int32 variable value and format where and format
    /// is coded with the spezial DInt format.
    /// </summary>
    /// <param name="value">Value to write.</param>
    public override void Write(int value)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            var pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes a Int32 variable value and format where and format
    /// is coded with the spezial DInt format at the specified position.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">Value to write.</param>
    public void WriteInt32At(int offset, int value)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given Int32 array.
    /// </summary>
    /// <param name="value">Array to write.</param>
    public void WriteInt32s(int[] value)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[j]);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given Int32 array.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">Array to write.</param>
    public void WriteInt32sAt(int offset, int[] value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region Int64
    /// <summary>
    /// Writes a Int64 variable value and format where and format
    /// is coded with the spezial LInt format.
    /// </summary>
    /// <param name="value">Value to write.</param>
    public override void Write(Int64 value)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            var pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes a Int64 variable value and format where and format
    /// is coded with the spezial LInt format at the specified position.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">Value to write.</param>
    public void WriteInt64At(int offset, Int64 value)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given Int64 array and format where and format
    /// is coded with the spezial LInt format.
    /// </summary>
    /// <param name="value">Array to write.</param>
    public void WriteInt64s(Int64[] value)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[j]);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given Int64 array and format where and format
    /// is coded with the spezial LInt format.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">Array to write.</param>
    public void WriteInt64sAt(int offset, Int64[] value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region TimeSpan
    /// <summary>
    /// Writes a TimeSpan variable value and format where and format
    /// is coded with the spezial TimeSpan formats.
    /// </summary>
    /// <param name="value">Value to write.</param>
    /// <param name="format">Format of the TimeSpan (Time, TimeOfDay or S5Time).</param>
    public void WriteTimeSpan(TimeSpan value, TimeSpanFormat format)
    {
        // The TimeSpan format picks the encoding and its length, so buf.Length is used for both
        // the copy and the advance.
        byte[] buf = NetworkByteCodec.ToBytes(value, format);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            var pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes a TimeSpan variable value and format where and format
    /// is coded with the spezial TimeSpan formats at the specified position.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">Value to write.</param>
    /// <param name="format">Format of the TimeSpan (Time, TimeOfDay or S5Time).</param>
    public void WriteTimeSpanAt(int offset, TimeSpan value, TimeSpanFormat format)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value, format);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given TimeSpan value array and format where and format
    /// is coded with the spezial TimeSpan formats.
    /// </summary>
    /// <param name="value">Array to write.</param>
    /// <param name="format">Format of the TimeSpan (Time, TimeOfDay or S5Time).</param>
    public void WriteTimeSpans(TimeSpan[] value, TimeSpanFormat format)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i], format);
                base.Write(buf);
            }
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[j], format);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the given TimeSpan value array and format where and format
    /// is coded with the spezial TimeSpan formats.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">Array to write.</param>
    /// <param name="format">Format of the TimeSpan (Time, TimeOfDay or S5Time).</param>
    public void WriteTimeSpansAt(int offset, TimeSpan[] value, TimeSpanFormat format)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                var buf = NetworkByteCodec.ToBytes(value[i], format);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i], format);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region SByte
    /// <summary>
    /// Writes the 1 byte signed integer value in to the given stream and advances the stream position by one byte.
    /// </summary>
    /// <param name="value">1 byte signed integer.</param>
    public override void Write(sbyte value)
    {
        if (_buffer == null)
        {
            base.Write((byte)value);
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            _buffer[pos] = (byte)value;
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the 1 byte signed integer value in to the given stream at the given position.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    public void WriteSByteAt(int offset, sbyte value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write((byte)value);
        }
        else
        {
            _buffer[offset] = (byte)value;
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes an array of signed byte values to the current 
    /// stream and advances the stream position by the length of the array.
    /// </summary>
    /// <param name="value">The signed char array.</param>
    public void WriteSBytes(sbyte[] value)
    {
        // The cast keeps the bit pattern; for example, -1 becomes 0xFF.
        byte[] buf = Array.ConvertAll<sbyte, byte>(value, x => (byte)x);
        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes an array of signed byte values to the given 
    /// stream and specified position without changing the position of the stream.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The signed char array.</param>
    public void WriteSBytesAt(int offset, sbyte[] value)
    {
        byte[] buf = Array.ConvertAll<sbyte, byte>(value, x => (byte)x);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }
    #endregion
    #region Single
    /// <summary>
    /// Writes the specified single value to the current position in the stream, 
    /// and advances the position of the stream by four bytes.
    /// </summary>
    /// <param name="value">The value.</param>
    public override void Write(float value)
    {
        // WriteTagged also sends the Double data type through this single-precision path.
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified single value to the specified position in the stream 
    /// without changing the position of the stream.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    public void WriteSingleAt(int offset, float value)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified single value array to the current position in the stream, 
    /// and advances the position of the stream by four bytes per value.
    /// </summary>
    /// <param name="value">The value.</param>
    public void WriteSingles(float[] value)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[j]);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified single value array to the specified position in the stream.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">The value.</param>
    public void WriteSinglesAt(int offset, float[] value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region String
    /// <summary>
    /// Write string value to the current stream.
    /// </summary>
    /// <param name="value">Value to write.</param>
    public override void Write(string value)
    {
        // The string layout and its length come entirely from the codec. Only buf.Length bytes are
        // copied, and nothing after them is cleared.
        var buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            var pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Write string value to the specified offset.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">Value to write.</param>
    public void WriteStringAt(int offset, string value)
    {
        var buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Write the specified string array to the current position in this stream, 
    /// and advances the position of the stream by the number of bytes written.
    /// </summary>
    /// <param name="value">Array to write.</param>
    public void WriteStrings(string[] value)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            // Strings are placed one after another with no padding of their own. Any fixed slot
            // size has to come from the codec's encoding.
            for (int j = 0; j < value.Length; ++j)
            {
                var buf = NetworkByteCodec.ToBytes(value[j]);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Write the specified string array to the specified position in this stream.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">Array to write.</param>
    public void WriteStringsAt(int offset, string[] value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                var buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                // Each string starts where the previous encoded string ended.
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region UInt16
    /// <summary>
    /// Writes the specified u int16 value to the current position in the stream, 
    /// and advances the position of the stream by two bytes.
    /// </summary>
    /// <param name="value">The value.</param>
    public override void Write(UInt16 value)
    {
        // UInt16 goes through the codec rather than BinaryWriter.Write(ushort), so the codec's
        // byte order applies.
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified u int16 value to the specified position in the stream.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    public void WriteUInt16At(int offset, UInt16 value)
    {
        var buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified u int16 value array to the current position in the stream, 
    /// and advances the position of the stream by two bytes per value.
    /// </summary>
    /// <param name="value">The value array.</param>
    public void WriteUInt16s(UInt16[] value)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                var buf = NetworkByteCodec.ToBytes(value[j]);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified u int16 value array to the specified position in the stream.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value array.</param>
    public void WriteUInt16sAt(int offset, UInt16[] value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region UInt32
    /// <summary>
    /// Writes the specified u int32 value to the current position in the stream, 
    /// and advances the position of the stream by four bytes.
    /// </summary>
    /// <param name="value">The value.</param>
    public override void Write(UInt32 value)
    {
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified u int32 value to the specified position in the stream.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    public void WriteUInt32At(int offset, UInt32 value)
    {
        var buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified u int32 value array to the current position in the stream, 
    /// and advances the position of the stream by four bytes per value.
    /// </summary>
    /// <param name="value">The value array</param>
    public void WriteUInt32s(UInt32[] value)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                var buf = NetworkByteCodec.ToBytes(value[j]);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified u int32 value array to the specified position in the stream.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">The value array</param>
    public void WriteUInt32sAt(int offset, UInt32[] value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #region UInt64
    /// <summary>
    /// Writes the specified u int64 value to the current position in the stream, 
    /// and advances the position of the stream by eight bytes.
    /// </summary>
    /// <param name="value">The value.</param>
    public override void Write(ulong value)
    {
        // UInt64 follows the same rule: the codec decides the byte order, and the buffer path
        // leaves Position unchanged.
        byte[] buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            base.Write(buf);
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            Array.Copy(buf, 0, _buffer, pos, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified u int64 value to the specified position in the stream.
    /// </summary>
    /// <param name="offset">The offset.</param>
    /// <param name="value">The value.</param>
    public void WriteUInt64At(int offset, ulong value)
    {
        var buf = NetworkByteCodec.ToBytes(value);

        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            base.Write(buf);
        }
        else
        {
            Array.Copy(buf, 0, _buffer, offset, buf.Length);
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified u int64 value array to the current position in the stream, 
    /// and advances the position of the stream by eight bytes per value.
    /// </summary>
    /// <param name="value">The value array.</param>
    public void WriteUInt64s(ulong[] value)
    {
        if (_buffer == null)
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            int pos = (int)this.BaseStream.Position;
            for (int j = 0; j < value.Length; ++j)
            {
                var buf = NetworkByteCodec.ToBytes(value[j]);
                Array.Copy(buf, 0, _buffer, pos, buf.Length);
                pos += buf.Length;
            }
        }
        _bitOffset = -1;
    }

    /// <summary>
    /// Writes the specified u int64 value array to the specified position in the stream.
    /// </summary>
    /// <param name="offset">The base offset.</param>
    /// <param name="value">The value array</param>
    public void WriteUInt64sAt(int offset, ulong[] value)
    {
        if (_buffer == null)
        {
            this.BaseStream.Seek(offset, SeekOrigin.Begin);
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                base.Write(buf);
            }
        }
        else
        {
            for (int i = 0; i < value.Length; ++i)
            {
                byte[] buf = NetworkByteCodec.ToBytes(value[i]);
                Array.Copy(buf, 0, _buffer, offset, buf.Length);
                offset += buf.Length;
            }
        }
        _bitOffset = -1;
    }
    #endregion
    #endregion
}
