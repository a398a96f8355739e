/*
 * Serializes typed values into a controller data block image held in a stream, taking one of two
 * paths fixed at construction. When the stream is a MemoryStream, its backing array is written
 * directly by index. Otherwise the stream is positioned with Seek and the bytes go through
 * BinaryWriter. WriteValue is the entry point: it maps a type code and a byte/bit address to one
 * of the offset-taking methods, and those get their bytes from NetworkByteConverter. Methods
 * without an offset write at the stream's current position instead. Every write other than the bit
 * writers sets the shared bitIndex back to -1, which ends any run of bit writes.
 */
#pragma warning disable 1591

namespace PlcAccess
{
	/// <summary>
	/// Overrides BinaryWriter's Write overloads for bool, byte, char, the numeric types and string,
	/// so the base class's own encodings are never used for these types; the base writer is still
	/// used to push raw bytes in stream mode.
	/// </summary>
	internal sealed class PlcWriter : System.IO.BinaryWriter
	{
		/// <summary>
		/// Bit position of the current bit run, where -1 means no run is in progress; the
		/// bit-writing methods set it from the caller's bit number and advance it, and every other
		/// write sets it back to -1.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int bitIndex = -1;
		/// <summary>
		/// The MemoryStream's backing array when the writer was built over one, otherwise null;
		/// nearly every method checks it to choose the direct-indexing path or the stream path.
		/// Indexes into it are bounded only by the array's size, not by the stream's Length, and
		/// storing into it neither moves the stream position nor grows the stream.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private byte[] buffer;
		/// <summary>
		/// Wraps the same stream the writer targets, so Write(bool) can fetch the byte it is about
		/// to modify before writing it back.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private PlcBinaryReader reader;
		/// <summary>
		/// The buffer-or-stream choice made here holds for the writer's whole lifetime.
		/// </summary>
		public PlcWriter(System.IO.Stream output) : base(output)
		{
			// GetBuffer returns the MemoryStream's whole backing array, which can be longer than
			// the stream's Length, and offsets index that array directly; a MemoryStream created
			// over a caller's array without public visibility is written through the stream.
			try
			{
				this.buffer = (output is System.IO.MemoryStream stream) ? stream.GetBuffer() : null;
			}
			catch (System.UnauthorizedAccessException)
			{
				this.buffer = null;
			}
			this.reader = new PlcBinaryReader(output);
		}
		/// <summary>
		/// Maps a PlcType to the matching offset-taking writer: the address's byte number becomes
		/// the offset, the type code picks the encoding, and the value is unboxed or cast to the
		/// exact CLR type that encoding expects. A value of any other runtime type throws
		/// InvalidCastException; for example, a boxed int passed for PlcTypeCode.Int fails, because
		/// that case unboxes a short.
		/// </summary>
		public void WriteValue(global::WelveTia.Advanced.PlcType type, object value)
		{
			int num = type.Address.ByteNumber;
			switch (type.TypeCode)
			{
			case PlcTypeCode.Bool:
			{
				// Only Bool uses the address's bit number; every other type starts on a whole
				// byte.
				int num2 = type.Address.BitNumber;
				// The array branch is taken when either the type says it is an array or the value
				// itself is one, so even a one-element array for a scalar type goes down the array
				// path, and the cast then needs the exact array type, here bool[].
				if (type.IsArray || value is System.Array)
				{
					this.WriteBoolsAt(num, num2, (bool[])value);
					return;
				}
				this.WriteBitAt(num, num2, (bool)value);
				return;
			}
			case PlcTypeCode.Byte:
				if (type.IsArray || value is System.Array)
				{
					this.WriteBytesAt(num, (byte[])value);
					return;
				}
				this.WriteByteAt(num, (byte)value);
				return;
			case PlcTypeCode.Char:
				if (type.IsArray || value is System.Array)
				{
					this.WriteCharsAt(num, (char[])value);
					return;
				}
				this.WriteCharAt(num, (char)value);
				return;
			case PlcTypeCode.Int:
				if (type.IsArray || value is System.Array)
				{
					this.WriteInt16sAt(num, (short[])value);
					return;
				}
				this.WriteInt16At(num, (short)value);
				return;
			case PlcTypeCode.DInt:
				if (type.IsArray || value is System.Array)
				{
					this.WriteInt32sAt(num, (int[])value);
					return;
				}
				this.WriteInt32At(num, (int)value);
				return;
			case PlcTypeCode.LInt:
				if (type.IsArray || value is System.Array)
				{
					this.WriteInt64sAt(num, (long[])value);
					return;
				}
				this.WriteInt64At(num, (long)value);
				return;
			case PlcTypeCode.Word:
				if (type.IsArray || value is System.Array)
				{
					this.WriteUInt16sAt(num, (ushort[])value);
					return;
				}
				this.WriteUInt16At(num, (ushort)value);
				return;
			case PlcTypeCode.DWord:
				if (type.IsArray || value is System.Array)
				{
					this.WriteUInt32sAt(num, (uint[])value);
					return;
				}
				this.WriteUInt32At(num, (uint)value);
				return;
			case PlcTypeCode.LWord:
				if (type.IsArray || value is System.Array)
				{
					this.WriteUInt64sAt(num, (ulong[])value);
					return;
				}
				this.WriteUInt64At(num, (ulong)value);
				return;
			case PlcTypeCode.Real:
				if (type.IsArray || value is System.Array)
				{
					this.WriteSinglesAt(num, (float[])value);
					return;
				}
				this.WriteSingleAt(num, (float)value);
				return;
			case PlcTypeCode.LReal:
				if (type.IsArray || value is System.Array)
				{
					this.WriteDoublesAt(num, (double[])value);
					return;
				}
				this.WriteDoubleAt(num, (double)value);
				return;
			case PlcTypeCode.Double:
				if (type.IsArray || value is System.Array)
				{
					// Double values are narrowed to float and written as singles, so 0.1 is stored
					// as the nearest float, about 0.100000001490116; LReal is the case that keeps
					// a double at full precision.
					value = System.Array.ConvertAll<double, float>((double[])value, (double item) => (float)item);
					this.WriteSinglesAt(num, (float[])value);
					return;
				}
				// The value is unboxed as double first, because a boxed double cannot be unboxed
				// straight to float.
				this.WriteSingleAt(num, (float)(double)value);
				return;
			case PlcTypeCode.String:
				if (type.IsArray || value is System.Array)
				{
					this.WriteStringsAt(num, (string[])value);
					return;
				}
				// String bytes come from NetworkByteConverter.ToBytes, and arrays of strings are
				// packed back to back by WriteStringsAt.
				this.WriteStringAt(num, (string)value);
				return;
			// The three date type codes share one writer and differ only in the DateTimeFormat
			// passed to NetworkByteConverter.ToDateBytes, whose output length sets each element's
			// size.
			case PlcTypeCode.Date:
				if (type.IsArray || value is System.Array)
				{
					this.WriteDateTimesAt(num, (System.DateTime[])value, DateTimeFormat.Date);
					return;
				}
				this.WriteDateTimeAt(num, (System.DateTime)value, DateTimeFormat.Date);
				return;
			case PlcTypeCode.DateTime:
				if (type.IsArray || value is System.Array)
				{
					this.WriteDateTimesAt(num, (System.DateTime[])value, DateTimeFormat.DateAndTime);
					return;
				}
				this.WriteDateTimeAt(num, (System.DateTime)value, DateTimeFormat.DateAndTime);
				return;
			case PlcTypeCode.DateTimeLong:
				if (type.IsArray || value is System.Array)
				{
					this.WriteDateTimesAt(num, (System.DateTime[])value, DateTimeFormat.DateTimeLong);
					return;
				}
				this.WriteDateTimeAt(num, (System.DateTime)value, DateTimeFormat.DateTimeLong);
				return;
			// The three duration type codes likewise differ only in the TimeSpanFormat handed to
			// NetworkByteConverter.ToTimeSpanBytes.
			case PlcTypeCode.Time:
				if (type.IsArray || value is System.Array)
				{
					this.WriteTimeSpansAt(num, (System.TimeSpan[])value, TimeSpanFormat.Time);
					return;
				}
				this.WriteTimeSpanAt(num, (System.TimeSpan)value, TimeSpanFormat.Time);
				return;
			case PlcTypeCode.TimeOfDay:
				if (type.IsArray || value is System.Array)
				{
					this.WriteTimeSpansAt(num, (System.TimeSpan[])value, TimeSpanFormat.TimeOfDay);
					return;
				}
				this.WriteTimeSpanAt(num, (System.TimeSpan)value, TimeSpanFormat.TimeOfDay);
				return;
			case PlcTypeCode.S5Time:
				if (type.IsArray || value is System.Array)
				{
					this.WriteTimeSpansAt(num, (System.TimeSpan[])value, TimeSpanFormat.S5Time);
					return;
				}
				this.WriteTimeSpanAt(num, (System.TimeSpan)value, TimeSpanFormat.S5Time);
				return;
			// Type codes without a case are ignored: nothing is written and no error is raised.
			default:
				return;
			}
		}
		/// <summary>
		/// Read-modify-write of one bit through the stream: fetches the byte at the current
		/// position, sets or clears one bit and writes the byte back, leaving the position on that
		/// byte until the run passes its bit 7, then one byte further on. This path uses the stream
		/// even when buffer is set, and it leaves bitIndex at
		/// its advanced value instead of resetting it.
		/// </summary>
		public override void Write(bool value)
		{
			byte b = 0;
			// With bitIndex at -1 (no run) the run starts at bit 0.
			if (this.bitIndex == -1)
			{
				this.bitIndex = 0;
			}
			// The reader advances the stream in stream mode only, so the position is set back to
			// where it was and the byte read is the byte written.
			long position = base.BaseStream.Position;
			b = this.reader.ReadByte();
			base.BaseStream.Position = position;
			// The mask is built from the current index and bitIndex is advanced afterwards: from
			// -1 the mask is bit 0, and from 3 it is bit 3.
			int num2 = 1 << this.bitIndex % 8;
			if (value)
			{
				b = (byte)(b | num2);
			}
			else
			{
				b = (byte)(b & ~num2);
			}
			// base.Write calls BinaryWriter's own byte writer rather than this class's Write(byte)
			// override, so bitIndex is not reset to -1 and the run carries on.
			base.Write(b);
			this.bitIndex++;
			// Until the run passes bit 7 the position goes back to the same byte for the next bit.
			if (this.bitIndex % 8 != 0)
			{
				base.BaseStream.Seek(-1L, System.IO.SeekOrigin.Current);
			}
		}
		/// <summary>
		/// Sets or clears one bit at a byte offset plus a bit number, keeping the byte's other
		/// bits; the bit number may exceed 7, and afterwards bitIndex holds the given bit, not -1.
		/// </summary>
		public void WriteBitAt(int offset, int bit, bool value)
		{
			this.bitIndex = bit;
			if (this.buffer == null)
			{
				// Stream mode seeks to the byte holding the bit and hands over to Write(bool), which
				// applies its own bitIndex arithmetic starting from the bit given here.
				base.BaseStream.Seek(offset + this.bitIndex / 8, System.IO.SeekOrigin.Begin);
				this.Write(value);
				return;
			}
			// Example: offset 10 and bit 11 give byte 10 + 11/8 = 11 and mask 1 << 3 = 0x08; true
			// ORs 0x08 into that byte, and false ANDs it with 0xF7.
			int num = offset + this.bitIndex / 8;
			byte b = this.buffer[num];
			int num2 = 1 << this.bitIndex % 8;
			if (value)
			{
				b = (byte)(b | num2);
			}
			else
			{
				b = (byte)(b & ~num2);
			}
			this.buffer[num] = b;
		}
		/// <summary>
		/// Writes each value through Write(bool) in order, so in stream mode every call reads,
		/// modifies and writes back the byte holding its bit, moving on after bit 7; an empty array
		/// writes nothing.
		/// </summary>
		public void WriteBools(bool[] values)
		{
			for (int i = 0; i < values.Length; i++)
			{
				this.Write(values[i]);
			}
		}
		/// <summary>
		/// Writes a run of bits starting at a bit number within the block at offset, changing only
		/// those bits. In buffer mode each value goes to the next bit and crosses into the
		/// following byte after bit 7; bitIndex ends at the start bit plus the count.
		/// </summary>
		public void WriteBoolsAt(int offset, int bit, bool[] values)
		{
			this.bitIndex = bit;
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset + this.bitIndex / 8, System.IO.SeekOrigin.Begin);
				this.WriteBools(values);
				return;
			}
			int num = 0;
			// Absolute bit index one past the last bit of the run.
			int num2 = this.bitIndex + values.Length;
			while (this.bitIndex < num2)
			{
				// Example: offset 4, bit 6 and three values write bits 6 and 7 of byte 4, then bit
				// 0 of byte 5, since 8/8 = 1 and 8%8 = 0.
				int num3 = offset + this.bitIndex / 8;
				byte b = this.buffer[num3];
				int num4 = 1 << this.bitIndex % 8;
				if (values[num++])
				{
					b = (byte)(b | num4);
				}
				else
				{
					b = (byte)(b & ~num4);
				}
				this.buffer[num3] = b;
				this.bitIndex++;
			}
		}
		/// <summary>
		/// Writes one byte at the current position; in buffer mode it stores into the array at
		/// Position without advancing it, so repeated calls hit the same byte until the caller
		/// moves Position.
		/// </summary>
		public override void Write(byte value)
		{
			if (this.buffer == null)
			{
				base.Write(value);
			}
			else
			{
				// A Position at or beyond the backing array's length makes the store throw
				// IndexOutOfRangeException.
				int num = (int)base.BaseStream.Position;
				this.buffer[num] = value;
			}
			// Any byte-level write ends a bit run, so the next Write(bool) fetches its byte afresh
			// with ReadByte.
			this.bitIndex = -1;
		}
		/// <summary>
		/// Writes one byte at an absolute offset, either by seeking from the start of the stream
		/// and using the base writer or by storing directly into the array.
		/// </summary>
		public void WriteByteAt(int offset, byte value)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(value);
			}
			else
			{
				this.buffer[offset] = value;
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Copies the whole array at the current position; an empty array changes no bytes but
		/// still ends a bit run.
		/// </summary>
		public override void Write(byte[] values)
		{
			if (this.buffer == null)
			{
				base.Write(values);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				// Array.Copy throws ArgumentException if the bytes would run past the end of the
				// backing array, and the copy does not move Position.
				System.Array.Copy(values, 0, this.buffer, num, values.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// The bytes start at the absolute offset; in buffer mode Position stays where it was,
		/// while in stream mode it ends just past the last byte written.
		/// </summary>
		public void WriteBytesAt(int offset, byte[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(values);
			}
			else
			{
				System.Array.Copy(values, 0, this.buffer, offset, values.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Stores a char as one byte by keeping its low 8 bits, in place of BinaryWriter's
		/// encoding-based char writing: 'A' (U+0041) gives 0x41, U+00E9 gives 0xE9, and U+0100
		/// gives 0x00.
		/// </summary>
		public override void Write(char value)
		{
			if (this.buffer == null)
			{
				base.Write((byte)value);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				this.buffer[num] = (byte)value;
			}
			this.bitIndex = -1;
		}
		public void WriteCharAt(int offset, char value)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write((byte)value);
			}
			else
			{
				this.buffer[offset] = (byte)value;
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Every char is reduced to its low byte first, so the output is always exactly one byte
		/// per char.
		/// </summary>
		public override void Write(char[] values)
		{
			byte[] array = System.Array.ConvertAll<char, byte>(values, (char item) => (byte)item);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Uses the same one-byte-per-char rule as Write(char[]), placed at an absolute offset.
		/// </summary>
		public void WriteCharsAt(int offset, char[] values)
		{
			byte[] array = System.Array.ConvertAll<char, byte>(values, (char item) => (byte)item);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Encodes one DateTime in the given format with NetworkByteConverter.ToDateBytes and
		/// writes it at the current position; the byte count is whatever the converter returns for
		/// that format.
		/// </summary>
		public void WriteDateTime(System.DateTime value, DateTimeFormat format)
		{
			byte[] array = NetworkByteConverter.ToDateBytes(value, format);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteDateTimeAt(int offset, System.DateTime value, DateTimeFormat format)
		{
			byte[] array = NetworkByteConverter.ToDateBytes(value, format);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Writes the values back to back from the current position; each element is converted on
		/// its own, so each element's stride is its own converted length.
		/// </summary>
		public void WriteDateTimes(System.DateTime[] values, DateTimeFormat format)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToDateBytes(values[i], format);
					base.Write(array);
				}
			}
			else
			{
				// A local cursor walks the array because copying into the buffer leaves Position
				// unchanged, so Position is still at the start of the run afterwards.
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToDateBytes(values[j], format);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Like WriteDateTimes, but starting from an absolute offset; in buffer mode the offset
		/// parameter itself serves as the cursor.
		/// </summary>
		public void WriteDateTimesAt(int offset, System.DateTime[] values, DateTimeFormat format)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToDateBytes(values[i], format);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToDateBytes(values[j], format);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					// For example, if each encoding is 4 bytes long, three values written at
					// offset 20 start at 20, 24 and 28.
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Decimals are written as doubles, so digits beyond double precision are lost:
		/// 0.1234567890123456789m is stored as the nearest double, about 0.12345678901234568.
		/// </summary>
		public override void Write(decimal value)
		{
			this.Write((double)value);
		}
		public void WriteDecimalAt(int offset, decimal value)
		{
			this.WriteDoubleAt(offset, (double)value);
		}
		/// <summary>
		/// Converts the whole array to doubles first, then writes it at the current position
		/// through WriteDoubles.
		/// </summary>
		public void WriteDecimals(decimal[] values)
		{
			double[] converted = System.Array.ConvertAll<decimal, double>(values, (decimal item) => (double)item);
			this.WriteDoubles(converted);
		}
		public void WriteDecimalsAt(int offset, decimal[] values)
		{
			double[] converted = System.Array.ConvertAll<decimal, double>(values, (decimal item) => (double)item);
			this.WriteDoublesAt(offset, converted);
		}
		/// <summary>
		/// Takes the double's bytes from NetworkByteConverter.ToBytes and writes them at the
		/// current position, overriding BinaryWriter's own double encoding.
		/// </summary>
		public override void Write(double value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteDoubleAt(int offset, double value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Each element is converted separately and written after the previous one, starting at the
		/// current position.
		/// </summary>
		public void WriteDoubles(double[] values)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Also the target of WriteDecimalsAt and of the LReal array case in WriteValue.
		/// </summary>
		public void WriteDoublesAt(int offset, double[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Bytes come from NetworkByteConverter.ToBytes(short) and are written at the current
		/// position; Int values from WriteValue take the offset forms below instead.
		/// </summary>
		public override void Write(short value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteInt16At(int offset, short value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// An empty array writes nothing but still resets bitIndex.
		/// </summary>
		public void WriteInt16s(short[] values)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public void WriteInt16sAt(int offset, short[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public override void Write(int value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// WriteValue sends DInt scalars here; the bytes come from
		/// NetworkByteConverter.ToBytes(int).
		/// </summary>
		public void WriteInt32At(int offset, int value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteInt32s(int[] values)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public void WriteInt32sAt(int offset, int[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public override void Write(long value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// WriteValue sends LInt scalars here, with the 64-bit bytes copied or written at the
		/// absolute offset.
		/// </summary>
		public void WriteInt64At(int offset, long value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteInt64s(long[] values)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public void WriteInt64sAt(int offset, long[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Encodes a duration in the given TimeSpanFormat through
		/// NetworkByteConverter.ToTimeSpanBytes; Time, TimeOfDay and S5Time values from WriteValue
		/// take the offset forms below.
		/// </summary>
		public void WriteTimeSpan(System.TimeSpan value, TimeSpanFormat format)
		{
			byte[] array = NetworkByteConverter.ToTimeSpanBytes(value, format);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteTimeSpanAt(int offset, System.TimeSpan value, TimeSpanFormat format)
		{
			byte[] array = NetworkByteConverter.ToTimeSpanBytes(value, format);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteTimeSpans(System.TimeSpan[] values, TimeSpanFormat format)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToTimeSpanBytes(values[i], format);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToTimeSpanBytes(values[j], format);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Elements are placed one after another from offset, each starting where the previous
		/// encoding ended.
		/// </summary>
		public void WriteTimeSpansAt(int offset, System.TimeSpan[] values, TimeSpanFormat format)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToTimeSpanBytes(values[i], format);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToTimeSpanBytes(values[j], format);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Stores the two's-complement bit pattern: -1 becomes 0xFF, -128 becomes 0x80, and 127
		/// stays 0x7F.
		/// </summary>
		public override void Write(sbyte value)
		{
			if (this.buffer == null)
			{
				base.Write((byte)value);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				this.buffer[num] = (byte)value;
			}
			this.bitIndex = -1;
		}
		public void WriteSByteAt(int offset, sbyte value)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write((byte)value);
			}
			else
			{
				this.buffer[offset] = (byte)value;
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Reinterprets the whole array as bytes first, then writes it as one block.
		/// </summary>
		public void WriteSBytes(sbyte[] values)
		{
			byte[] array = System.Array.ConvertAll<sbyte, byte>(values, (sbyte item) => (byte)item);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteSBytesAt(int offset, sbyte[] values)
		{
			byte[] array = System.Array.ConvertAll<sbyte, byte>(values, (sbyte item) => (byte)item);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Real values, and Double values after narrowing, reach WriteSingleAt and WriteSinglesAt
		/// below, which use this same ToBytes(float) conversion.
		/// </summary>
		public override void Write(float value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteSingleAt(int offset, float value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteSingles(float[] values)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public void WriteSinglesAt(int offset, float[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Replaces BinaryWriter's length-prefixed string format: the bytes written are exactly
		/// what NetworkByteConverter.ToBytes(string) returns, with nothing added here.
		/// </summary>
		public override void Write(string value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteStringAt(int offset, string value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteStrings(string[] values)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// Strings are packed with no gap, so each start depends on all earlier converted lengths,
		/// and a longer string pushes every later one further along.
		/// </summary>
		public void WriteStringsAt(int offset, string[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public override void Write(ushort value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// WriteValue sends Word scalars here; Word arrays go through WriteUInt16sAt.
		/// </summary>
		public void WriteUInt16At(int offset, ushort value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteUInt16s(ushort[] values)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public void WriteUInt16sAt(int offset, ushort[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public override void Write(uint value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// WriteValue sends DWord scalars here; DWord arrays go through WriteUInt32sAt.
		/// </summary>
		public void WriteUInt32At(int offset, uint value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteUInt32s(uint[] values)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public void WriteUInt32sAt(int offset, uint[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		public override void Write(ulong value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.Write(array);
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				System.Array.Copy(array, 0, this.buffer, num, array.Length);
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// WriteValue sends LWord scalars here; LWord arrays go through WriteUInt64sAt.
		/// </summary>
		public void WriteUInt64At(int offset, ulong value)
		{
			byte[] array = NetworkByteConverter.ToBytes(value);
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				base.Write(array);
			}
			else
			{
				System.Array.Copy(array, 0, this.buffer, offset, array.Length);
			}
			this.bitIndex = -1;
		}
		public void WriteUInt64s(ulong[] values)
		{
			if (this.buffer == null)
			{
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				int num = (int)base.BaseStream.Position;
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, num, array2.Length);
					num += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
		/// <summary>
		/// With no elements nothing is written in either mode, but in stream mode the Seek still
		/// moves Position to offset.
		/// </summary>
		public void WriteUInt64sAt(int offset, ulong[] values)
		{
			if (this.buffer == null)
			{
				base.BaseStream.Seek(offset, System.IO.SeekOrigin.Begin);
				for (int i = 0; i < values.Length; i++)
				{
					byte[] array = NetworkByteConverter.ToBytes(values[i]);
					base.Write(array);
				}
			}
			else
			{
				for (int j = 0; j < values.Length; j++)
				{
					byte[] array2 = NetworkByteConverter.ToBytes(values[j]);
					System.Array.Copy(array2, 0, this.buffer, offset, array2.Length);
					offset += array2.Length;
				}
			}
			this.bitIndex = -1;
		}
	}
}
#pragma warning restore 1591
