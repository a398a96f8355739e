/*
 * Decodes controller values out of a MemoryStream's backing array, either at an explicit byte (and
 * bit) offset or at the stream's current position. ReadValue is the entry point: it takes the byte
 * offset from a tag's address and, by type code and array flag, calls one of the paired *At and
 * *ArrayAt readers. Each of those indexes the captured buffer and hands the bytes to
 * NetworkByteConverter. Every method also has a second path for when no buffer was captured, which
 * seeks the stream and goes through the BinaryReader overrides instead. The only state shared
 * between calls is the buffer and a bit cursor, which bit reads set and most byte-level reads
 * reset to -1.
 */
using System;
using System.IO;
using WelveTia.Advanced;

namespace PlcAccess
{
	/// <summary>
	/// BinaryReader subclass whose overrides decode through NetworkByteConverter instead of the
	/// base reader's own decoding. Most value types have four readers: one at the current position,
	/// one at an absolute offset, and array forms of both.
	/// </summary>
	internal sealed class PlcBinaryReader : BinaryReader
	{
		/// <summary>
		/// Bit cursor for boolean reads, counted from the start byte of the current bit read; -1
		/// means no bit read is in progress. ReadBit and ReadBitArrayAt load it with the requested
		/// bit number and advance it, while most scalar and array readers set it back to -1 when
		/// they finish.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private int bitIndex;

		/// <summary>
		/// Backing array of the input MemoryStream, taken once in the constructor. Offsets passed
		/// to the *At methods index this array from its start, not from the stream's Position, and
		/// reads past its end throw from array indexing or Array.Copy.
		/// </summary>
		[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
		private byte[] data;

		/// <summary>
		/// The input must be a MemoryStream: the as-cast yields null for any other stream, and the
		/// GetBuffer call on it then throws. GetBuffer returns the underlying array, which can be
		/// longer than the stream's Length, so bytes beyond Length are still readable here.
		/// </summary>
		public PlcBinaryReader(Stream input) : base(input)
		{
			// Starts with no bit read in progress, so the first ReadBoolean fetches a fresh byte.
			this.bitIndex = -1;
			try
			{
				this.data = (input as MemoryStream).GetBuffer();
			}
			catch (UnauthorizedAccessException)
			{
				// A MemoryStream whose buffer is not exposed is read through the stream instead.
				this.data = null;
			}
		}

		/// <summary>
		/// Picks a decoder from the tag's type code and reads either one value or type.Length
		/// values starting at the address's byte. Each type code is tested in turn and the first
		/// match runs. The result is boxed: a scalar of the matching .NET type, or a typed array
		/// such as short[] or TimeSpan[].
		/// </summary>
		public object ReadValue(PlcType type)
		{
			// Offset of the value in the buffer; for Bool the bit within this byte comes from
			// Address.BitNumber further down.
			int byteNumber = type.Address.ByteNumber;
			object value = null;
			PlcTypeCode typeCode = type.TypeCode;
			if (typeCode != PlcTypeCode.Bool)
			{
				if (typeCode != PlcTypeCode.Byte)
				{
					if (typeCode != PlcTypeCode.Char)
					{
						if (typeCode != PlcTypeCode.Int)
						{
							if (typeCode != PlcTypeCode.DInt)
							{
								if (typeCode != PlcTypeCode.LInt)
								{
									if (typeCode != PlcTypeCode.Word)
									{
										if (typeCode != PlcTypeCode.DWord)
										{
											if (typeCode != PlcTypeCode.LWord)
											{
												if (typeCode != PlcTypeCode.Real)
												{
													if (typeCode != PlcTypeCode.LReal)
													{
														if (typeCode != PlcTypeCode.Double)
														{
															if (typeCode != PlcTypeCode.String)
															{
																if (typeCode != PlcTypeCode.Date)
																{
																	if (typeCode != PlcTypeCode.DateTime)
																	{
																		if (typeCode != PlcTypeCode.Time)
																		{
																			if (typeCode != PlcTypeCode.TimeOfDay)
																			{
																				// S5Time is the last code tested, so any type code
																				// outside this chain falls through every test and
																				// ReadValue returns null.
																				if (typeCode == PlcTypeCode.S5Time)
																				{
																					value = ((!type.IsArray) ? ((object)this.ReadS5TimeAt(byteNumber)) : ((object)this.ReadS5TimeArrayAt(byteNumber, type.Length)));
																				}
																			}
																			else
																			{
																				value = ((!type.IsArray) ? ((object)this.ReadTimeOfDayAt(byteNumber)) : ((object)this.ReadTimeOfDayArrayAt(byteNumber, type.Length)));
																			}
																		}
																		else
																		{
																			value = ((!type.IsArray) ? ((object)this.ReadTimeAt(byteNumber)) : ((object)this.ReadTimeArrayAt(byteNumber, type.Length)));
																		}
																	}
																	else
																	{
																		value = ((!type.IsArray) ? ((object)this.ReadDateTimeAt(byteNumber)) : ((object)this.ReadDateTimeArrayAt(byteNumber, type.Length)));
																	}
																}
																else
																{
																	value = ((!type.IsArray) ? ((object)this.ReadDateAt(byteNumber)) : ((object)this.ReadDateArrayAt(byteNumber, type.Length)));
																}
															}
															else
															{
																value = ((!type.IsArray) ? ((object)this.ReadStringAt(byteNumber)) : ((object)this.ReadStringArrayAt(byteNumber, type.Length)));
															}
														}
														else
														{
															// The Double type code is read as a 4-byte Real and
															// then widened, so it takes the same bytes as Real,
															// while LReal below reads 8 bytes; for example, a
															// stored Real of 1.5 comes back as the double 1.5.
															object single = ((!type.IsArray) ? ((object)this.ReadSingleAt(byteNumber)) : this.ReadSingleArrayAt(byteNumber, type.Length));
															// The intermediate is object-typed, so the scalar is
															// unboxed as float before the widening cast, and the
															// array is cast to float[] before ConvertAll copies
															// each element into a new double[].
															value = ((!type.IsArray) ? ((object)((double)((float)single))) : Array.ConvertAll<float, double>((float[])single, (float f) => (double)f));
														}
													}
													else
													{
														// LReal is read as a full 8-byte double through
														// ReadDouble.
														value = ((!type.IsArray) ? ((object)this.ReadDoubleAt(byteNumber)) : ((object)this.ReadDoubleArrayAt(byteNumber, type.Length)));
													}
												}
												else
												{
													value = ((!type.IsArray) ? ((object)this.ReadSingleAt(byteNumber)) : ((object)this.ReadSingleArrayAt(byteNumber, type.Length)));
												}
											}
											else
											{
												value = ((!type.IsArray) ? ((object)this.ReadUInt64At(byteNumber)) : ((object)this.ReadUInt64ArrayAt(byteNumber, type.Length)));
											}
										}
										else
										{
											value = ((!type.IsArray) ? ((object)this.ReadUInt32At(byteNumber)) : ((object)this.ReadUInt32ArrayAt(byteNumber, type.Length)));
										}
									}
									else
									{
										value = ((!type.IsArray) ? ((object)this.ReadUInt16At(byteNumber)) : ((object)this.ReadUInt16ArrayAt(byteNumber, type.Length)));
									}
								}
								else
								{
									value = ((!type.IsArray) ? ((object)this.ReadInt64At(byteNumber)) : ((object)this.ReadInt64ArrayAt(byteNumber, type.Length)));
								}
							}
							else
							{
								value = ((!type.IsArray) ? ((object)this.ReadInt32At(byteNumber)) : ((object)this.ReadInt32ArrayAt(byteNumber, type.Length)));
							}
						}
						else
						{
							value = ((!type.IsArray) ? ((object)this.ReadInt16At(byteNumber)) : ((object)this.ReadInt16ArrayAt(byteNumber, type.Length)));
						}
					}
					else
					{
						value = ((!type.IsArray) ? ((object)this.ReadCharAt(byteNumber)) : ((object)this.ReadCharArrayAt(byteNumber, type.Length)));
					}
				}
				else
				{
					value = ((!type.IsArray) ? ((object)this.ReadByteAt(byteNumber)) : ((object)this.ReadByteArrayAt(byteNumber, type.Length)));
				}
			}
			else
			{
				// Bool is the only type that also uses the bit number. A single bit goes through
				// ReadBit and an array through ReadBitArrayAt, both counting bits onward from that
				// byte and bit.
				int bitNumber = type.Address.BitNumber;
				value = ((!type.IsArray) ? ((object)this.ReadBit(byteNumber, bitNumber)) : ((object)this.ReadBitArrayAt(byteNumber, bitNumber, type.Length)));
			}
			return value;
		}

		/// <summary>
		/// Reads the next bit from the stream, using bitIndex to decide whether to fetch a new byte
		/// or reuse the current one. The bit tested is the incremented bitIndex modulo 8, least
		/// significant bit first.
		/// </summary>
		public override bool ReadBoolean()
		{
			// ReadByte sets bitIndex back to -1, so the incremented index is kept aside before the
			// byte at the current position is read.
			int next = this.bitIndex + 1;
			byte value = this.ReadByte();
			// The byte is passed only once its bit 7 has been read: the stream path of ReadByte
			// has already moved past it, the buffer path never moves.
			if (this.data == null)
			{
				if (next % 8 != 7)
				{
					BaseStream.Seek(-1L, SeekOrigin.Current);
				}
			}
			else if (next % 8 == 7)
			{
				BaseStream.Seek(1L, SeekOrigin.Current);
			}
			this.bitIndex = next;
			int bit = 1;
			// Example: with bitIndex at 2 the mask is 1 << 3 = 8; with bitIndex at 7 or -1 the
			// mask is 1.
			int num = bit << next % 8;
			return (value & num) == num;
		}

		/// <summary>
		/// Returns one bit at a byte offset and bit number. In the buffer path the bit number may
		/// exceed 7 and then reaches into later bytes, and bitIndex is left one past the bit that
		/// was read.
		/// </summary>
		public bool ReadBit(int offset, int bit)
		{
			bool result = false;
			this.bitIndex = bit;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadBoolean();
			}
			else
			{
				// Example: offset 4 and bit 10 read byte 4 + 10 / 8 = 5 and test mask 1 << (10 %
				// 8) = 4, which is bit 2 of that byte.
				int num = offset + this.bitIndex / 8;
				byte b = this.data[num];
				int num2 = 1 << this.bitIndex++ % 8;
				result = (b & num2) == num2;
			}
			return result;
		}

		/// <summary>
		/// Reads count bits one after another through ReadBoolean, so byte fetching follows that
		/// method's bitIndex rules. A count of 0 returns an empty array, and a negative count
		/// throws when the array is created.
		/// </summary>
		public bool[] ReadBoolArray(int count)
		{
			bool[] array = new bool[count];
			for (int i = 0; i < count; i++)
			{
				array[i] = ReadBoolean();
			}
			return array;
		}

		/// <summary>
		/// Returns count consecutive bits starting at a byte offset and bit number, moving to the
		/// next byte after every eighth bit. bitIndex ends at bit + count rather than -1.
		/// </summary>
		public bool[] ReadBitArrayAt(int offset, int bit, int count)
		{
			bool[] result = null;
			this.bitIndex = bit;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = this.ReadBoolArray(count);
			}
			else
			{
				int num = 0;
				result = new bool[count];
				// Example: offset 0, bit 6 and count 4 give bitIndex 6 to 9, which read bits 6 and
				// 7 of byte 0 and bits 0 and 1 of byte 1.
				int num2 = this.bitIndex + count;
				while (this.bitIndex < num2)
				{
					int num3 = offset + this.bitIndex / 8;
					int num4 = 1 << this.bitIndex % 8;
					result[num++] = (this.data[num3] & num4) == num4;
					this.bitIndex++;
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the byte at the stream's current position in the buffer path, or consumes one
		/// byte from the stream otherwise; either way any bit read in progress ends.
		/// </summary>
		public override byte ReadByte()
		{
			byte result = 0;
			if (this.data == null)
			{
				result = base.ReadByte();
			}
			else
			{
				// The buffer path reads at Position without moving it, here and in every other
				// position-based reader, so the caller sets the position before each such read.
				int num = (int)BaseStream.Position;
				result = this.data[num];
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// Reads the byte at an absolute offset; the buffer path ignores the current position
		/// entirely.
		/// </summary>
		public byte ReadByteAt(int offset)
		{
			byte result = 0;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadByte();
			}
			else
			{
				result = this.data[offset];
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// Copies count bytes from the current position into a new array. It backs the ReadBytes
		/// override, so every ReadBytes call in this class, including the stream-path numeric
		/// readers, ends up here. A count running past the end of the buffer makes Array.Copy throw
		/// instead of returning a short array.
		/// </summary>
		public byte[] ReadByteArray(int count)
		{
			byte[] array = null;
			if (this.data == null)
			{
				array = base.ReadBytes(count);
			}
			else
			{
				int num = (int)BaseStream.Position;
				array = new byte[count];
				Array.Copy(this.data, num, array, 0, count);
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Copies count bytes starting at an absolute offset; unlike the single-byte readers it
		/// leaves bitIndex as it was.
		/// </summary>
		public byte[] ReadByteArrayAt(int offset, int count)
		{
			byte[] result = null;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadBytes(count);
			}
			else
			{
				result = new byte[count];
				Array.Copy(this.data, offset, result, 0, count);
			}
			return result;
		}

		/// <summary>
		/// Each character is one byte cast directly to char, so byte values 0 to 255 map to code
		/// points U+0000 to U+00FF with no text decoding.
		/// </summary>
		public override char ReadChar()
		{
			char result = '\0';
			if (this.data == null)
			{
				result = (char)base.ReadByte();
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = (char)this.data[num];
			}
			this.bitIndex = -1;
			return result;
		}

		public char ReadCharAt(int offset)
		{
			char result = '\0';
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadChar();
			}
			else
			{
				result = (char)this.data[offset];
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// Applies the same one-byte-per-char cast as ReadChar over count bytes at the current
		/// position; the ReadChars override routes here.
		/// </summary>
		public char[] ReadCharArray(int count)
		{
			char[] result = null;
			if (this.data == null)
			{
				result = Array.ConvertAll<byte, char>(base.ReadBytes(count), (byte b) => (char)b);
			}
			else
			{
				int num = (int)BaseStream.Position;
				byte[] array = new byte[count];
				Array.Copy(this.data, num, array, 0, count);
				result = Array.ConvertAll<byte, char>(array, (byte b) => (char)b);
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// In the stream path ReadChars resolves to the override at the end of the class, so both
		/// paths apply the same byte-to-char cast.
		/// </summary>
		public char[] ReadCharArrayAt(int offset, int count)
		{
			char[] result = null;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadChars(count);
			}
			else
			{
				byte[] array = new byte[count];
				Array.Copy(this.data, offset, array, 0, count);
				result = Array.ConvertAll<byte, char>(array, (byte b) => (char)b);
			}
			return result;
		}

		/// <summary>
		/// Decodes a Date value through NetworkByteConverter.ReadDate. The stream path first reads
		/// PlcType.GetSize(Date) bytes and decodes them from index 0.
		/// </summary>
		public DateTime ReadDate()
		{
			DateTime result = default(DateTime);
			if (this.data == null)
			{
				int size = PlcType.GetSize(PlcTypeCode.Date);
				result = NetworkByteConverter.ReadDate(ReadBytes(size), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadDate(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public DateTime ReadDateAt(int offset)
		{
			DateTime result = default(DateTime);
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = this.ReadDate();
			}
			else
			{
				result = NetworkByteConverter.ReadDate(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// In the buffer path element i is decoded at Position + i * GetSize(Date) without calling
		/// ReadDate per element; the stream path calls ReadDate count times, each consuming its own
		/// bytes.
		/// </summary>
		public DateTime[] ReadDateArray(int count)
		{
			DateTime[] array = new DateTime[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = this.ReadDate();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int size = PlcType.GetSize(PlcTypeCode.Date);
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadDate(this.data, num2 + num * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// The array allocated first is only filled in the buffer path; the stream path replaces it
		/// with the result of ReadDateArray after seeking to offset. All the *ArrayAt readers below
		/// follow the same pattern.
		/// </summary>
		public DateTime[] ReadDateArrayAt(int offset, int count)
		{
			DateTime[] array = new DateTime[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadDateArray(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.Date);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadDate(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Decodes an 8-byte BCD date and time through NetworkByteConverter.ReadBcdDateTime; the
		/// size is fixed at 8 here rather than looked up from PlcType.
		/// </summary>
		public DateTime ReadDateTime()
		{
			DateTime result = default(DateTime);
			if (this.data == null)
			{
				result = NetworkByteConverter.ReadBcdDateTime(ReadBytes(8), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadBcdDateTime(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public DateTime ReadDateTimeAt(int offset)
		{
			DateTime result = default(DateTime);
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = this.ReadDateTime();
			}
			else
			{
				result = NetworkByteConverter.ReadBcdDateTime(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public DateTime[] ReadDateTimeArray(int count)
		{
			DateTime[] array = new DateTime[count];
			if (this.data == null)
			{
				for (int i = 0; i < count; i++)
				{
					array[i] = this.ReadDateTime();
				}
			}
			else
			{
				int num = (int)BaseStream.Position;
				for (int j = 0; j < count; j++)
				{
					// Example: with Position at 16, elements start at bytes 16, 24, 32 and so on,
					// eight bytes apart.
					array[j] = NetworkByteConverter.ReadBcdDateTime(this.data, num + j * 8);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public DateTime[] ReadDateTimeArrayAt(int offset, int count)
		{
			DateTime[] array = new DateTime[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadDateTimeArray(count);
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadBcdDateTime(this.data, offset + i * 8);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Decimal values are read as 8-byte doubles and converted, so they carry only double
		/// precision. The decimal constructor throws OverflowException for NaN, infinities or
		/// magnitudes beyond decimal's range.
		/// </summary>
		public override decimal ReadDecimal()
		{
			return new decimal(ReadDouble());
		}

		public decimal ReadDecimalAt(int offset)
		{
			return new decimal(this.ReadDoubleAt(offset));
		}

		/// <summary>
		/// Each element goes through ReadDoubleArray and is then converted, so a single
		/// out-of-range value makes the whole call throw.
		/// </summary>
		public decimal[] ReadDecimalArray(int count)
		{
			return Array.ConvertAll<double, decimal>(this.ReadDoubleArray(count), (double d) => new decimal(d));
		}

		public decimal[] ReadDecimalArrayAt(int offset, int count)
		{
			return Array.ConvertAll<double, decimal>(this.ReadDoubleArrayAt(offset, count), (double d) => new decimal(d));
		}

		/// <summary>
		/// Decodes 8 bytes through NetworkByteConverter.ReadDouble. This is the reader the LReal
		/// code uses, while the Double code in ReadValue goes through ReadSingle.
		/// </summary>
		public override double ReadDouble()
		{
			double result = 0.0;
			if (this.data == null)
			{
				result = NetworkByteConverter.ReadDouble(ReadBytes(8), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadDouble(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public double ReadDoubleAt(int offset)
		{
			double result = 0.0;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadDouble();
			}
			else
			{
				result = NetworkByteConverter.ReadDouble(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// The stride is fixed at 8 bytes per element; for example, 3 values at Position 0 are read
		/// from bytes 0, 8 and 16. Position is captured once, so the stream does not move.
		/// </summary>
		public double[] ReadDoubleArray(int count)
		{
			double[] array = new double[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = ReadDouble();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int num3 = 8;
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadDouble(this.data, num2 + num * num3);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public double[] ReadDoubleArrayAt(int offset, int count)
		{
			double[] array = new double[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadDoubleArray(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.Double);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadDouble(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// The size comes from PlcType.GetSize(Int), and the bytes are decoded by
		/// NetworkByteConverter, not by BinaryReader's little-endian ReadInt16.
		/// </summary>
		public override short ReadInt16()
		{
			short result = 0;
			if (this.data == null)
			{
				int size = PlcType.GetSize(PlcTypeCode.Int);
				result = NetworkByteConverter.ReadInt16(ReadBytes(size), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadInt16(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public short ReadInt16At(int offset)
		{
			short result = 0;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadInt16();
			}
			else
			{
				result = NetworkByteConverter.ReadInt16(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// Each element is decoded straight from the buffer at start + i * size; for Int elements
		/// at Position 10, element 2 starts at 10 + 2 * GetSize(Int).
		/// </summary>
		public short[] ReadInt16Array(int count)
		{
			short[] array = new short[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = ReadInt16();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int size = PlcType.GetSize(PlcTypeCode.Int);
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadInt16(this.data, num2 + num * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// The offset is absolute, so the buffer path neither reads nor changes Position.
		/// </summary>
		public short[] ReadInt16ArrayAt(int offset, int count)
		{
			short[] array = new short[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadInt16Array(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.Int);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadInt16(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// DInt values, sized by PlcType.GetSize(DInt).
		/// </summary>
		public override int ReadInt32()
		{
			int result = 0;
			if (this.data == null)
			{
				int size = PlcType.GetSize(PlcTypeCode.DInt);
				result = NetworkByteConverter.ReadInt32(ReadBytes(size), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadInt32(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public int ReadInt32At(int offset)
		{
			int result = 0;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadInt32();
			}
			else
			{
				result = NetworkByteConverter.ReadInt32(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public int[] ReadInt32Array(int count)
		{
			int[] array = new int[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = ReadInt32();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int size = PlcType.GetSize(PlcTypeCode.DInt);
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadInt32(this.data, num2 + num * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public int[] ReadInt32ArrayAt(int offset, int count)
		{
			int[] array = new int[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadInt32Array(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.DInt);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadInt32(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// LInt values, with the 8-byte width hard-coded in both the read and the array stride.
		/// </summary>
		public override long ReadInt64()
		{
			long result = 0L;
			if (this.data == null)
			{
				result = NetworkByteConverter.ReadInt64(ReadBytes(8), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadInt64(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public long ReadInt64At(int offset)
		{
			long result = 0L;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadInt64();
			}
			else
			{
				result = NetworkByteConverter.ReadInt64(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public long[] ReadInt64Array(int count)
		{
			long[] array = new long[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = ReadInt64();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int num3 = 8;
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadInt64(this.data, num2 + num * num3);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public long[] ReadInt64ArrayAt(int offset, int count)
		{
			long[] array = new long[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadInt64Array(count);
			}
			else
			{
				int num2 = 8;
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadInt64(this.data, offset + i * num2);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Decodes an S5Time duration through NetworkByteConverter.ReadS5Time, sized by
		/// PlcType.GetSize(S5Time).
		/// </summary>
		public TimeSpan ReadS5Time()
		{
			TimeSpan result = default(TimeSpan);
			if (this.data == null)
			{
				int size = PlcType.GetSize(PlcTypeCode.S5Time);
				result = NetworkByteConverter.ReadS5Time(ReadBytes(size), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadS5Time(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public TimeSpan ReadS5TimeAt(int offset)
		{
			TimeSpan result = default(TimeSpan);
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = this.ReadS5Time();
			}
			else
			{
				result = NetworkByteConverter.ReadS5Time(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public TimeSpan[] ReadS5TimeArray(int count)
		{
			TimeSpan[] array = new TimeSpan[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = this.ReadS5Time();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int size = PlcType.GetSize(PlcTypeCode.S5Time);
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadS5Time(this.data, num2 + num * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public TimeSpan[] ReadS5TimeArrayAt(int offset, int count)
		{
			TimeSpan[] array = new TimeSpan[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadS5TimeArray(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.S5Time);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadS5Time(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Reinterprets one byte as signed, so 0xFF becomes -1 and 0x80 becomes -128.
		/// </summary>
		public override sbyte ReadSByte()
		{
			sbyte result = 0;
			if (this.data == null)
			{
				result = (sbyte)base.ReadByte();
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = (sbyte)this.data[num];
			}
			this.bitIndex = -1;
			return result;
		}

		public sbyte ReadSByteAt(int offset)
		{
			sbyte result = 0;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadSByte();
			}
			else
			{
				result = (sbyte)this.data[offset];
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// Each byte keeps its bit pattern when cast, so 200 becomes -56.
		/// </summary>
		public sbyte[] ReadSByteArray(int count)
		{
			sbyte[] array = null;
			if (this.data == null)
			{
				array = Array.ConvertAll<byte, sbyte>(base.ReadBytes(count), (byte b) => (sbyte)b);
			}
			else
			{
				int num = (int)BaseStream.Position;
				byte[] array2 = new byte[count];
				Array.Copy(this.data, num, array2, 0, count);
				array = Array.ConvertAll<byte, sbyte>(array2, (byte b) => (sbyte)b);
			}
			this.bitIndex = -1;
			return array;
		}

		public sbyte[] ReadSByteArrayAt(int offset, int count)
		{
			sbyte[] array = null;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadSByteArray(count);
			}
			else
			{
				byte[] array2 = new byte[count];
				Array.Copy(this.data, offset, array2, 0, count);
				array = Array.ConvertAll<byte, sbyte>(array2, (byte b) => (sbyte)b);
			}
			return array;
		}

		/// <summary>
		/// Real values, sized by PlcType.GetSize(Real). ReadValue also uses this reader for the
		/// Double type code and widens the result.
		/// </summary>
		public override float ReadSingle()
		{
			float result = 0f;
			if (this.data == null)
			{
				int size = PlcType.GetSize(PlcTypeCode.Real);
				result = NetworkByteConverter.ReadSingle(ReadBytes(size), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadSingle(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public float ReadSingleAt(int offset)
		{
			float result = 0f;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadSingle();
			}
			else
			{
				result = NetworkByteConverter.ReadSingle(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public float[] ReadSingleArray(int count)
		{
			float[] array = new float[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = ReadSingle();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int size = PlcType.GetSize(PlcTypeCode.Real);
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadSingle(this.data, num2 + num * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public float[] ReadSingleArrayAt(int offset, int count)
		{
			float[] array = new float[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadSingleArray(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.Real);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadSingle(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Reads a string whose first two bytes are a header. The stream path skips the first byte,
		/// takes the second as the character count, and reads that many bytes, one char each. The
		/// buffer path hands the same position to NetworkByteConverter.ReadString.
		/// </summary>
		public override string ReadString()
		{
			string result = null;
			if (this.data == null)
			{
				// The first header byte is consumed and discarded; only the second sets how many
				// bytes follow, so a count of 0 yields an empty string.
				ReadByte();
				byte b = ReadByte();
				byte[] array = new byte[b];
				Read(array, 0, (int)b);
				char[] array2 = new char[b];
				for (int i = 0; i < b; i++)
				{
					array2[i] = (char)array[i];
				}
				result = new string(array2);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadString(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public string ReadStringAt(int offset)
		{
			string result = null;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadString();
			}
			else
			{
				result = NetworkByteConverter.ReadString(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// Strings are packed back to back, each taking its two header bytes plus its actual
		/// character count, so the start of each element depends on the lengths of those before it.
		/// </summary>
		public string[] ReadStringArray(int count)
		{
			string[] array = new string[count];
			int num;
			if (this.data == null)
			{
				for (int i = 0; i < count; i++)
				{
					array[i] = ReadString();
				}
			}
			else
			{
				num = (int)BaseStream.Position;
				for (int j = 0; j < count; j++)
				{
					string text = NetworkByteConverter.ReadString(this.data, num);
					array[j] = text;
					// Example: "AB" at position 10 occupies bytes 10 to 13, so the next string is
					// read at 10 + 2 + 2 = 14.
					num += text.Length + 2;
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// The buffer path advances the offset parameter itself past each string, using the same
		/// rule of two header bytes plus the length as ReadStringArray.
		/// </summary>
		public string[] ReadStringArrayAt(int offset, int count)
		{
			string[] array = new string[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadStringArray(count);
			}
			else
			{
				for (int i = 0; i < count; i++)
				{
					string text = NetworkByteConverter.ReadString(this.data, offset);
					array[i] = text;
					offset += text.Length + 2;
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Time values decode through NetworkByteConverter.ReadTimeSpan, while TimeOfDay below uses
		/// ReadTimeSpanUnsigned; both are sized by PlcType.GetSize.
		/// </summary>
		public TimeSpan ReadTime()
		{
			TimeSpan result = default(TimeSpan);
			if (this.data == null)
			{
				int size = PlcType.GetSize(PlcTypeCode.Time);
				result = NetworkByteConverter.ReadTimeSpan(ReadBytes(size), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadTimeSpan(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public TimeSpan ReadTimeAt(int offset)
		{
			TimeSpan result = default(TimeSpan);
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = this.ReadTime();
			}
			else
			{
				result = NetworkByteConverter.ReadTimeSpan(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public TimeSpan[] ReadTimeArray(int count)
		{
			TimeSpan[] array = new TimeSpan[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = this.ReadTime();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int size = PlcType.GetSize(PlcTypeCode.Time);
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadTimeSpan(this.data, num2 + num * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public TimeSpan[] ReadTimeArrayAt(int offset, int count)
		{
			TimeSpan[] array = new TimeSpan[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadTimeArray(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.Time);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadTimeSpan(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Decodes with ReadTimeSpanUnsigned, so the raw value is treated as unsigned when it
		/// becomes a TimeSpan.
		/// </summary>
		public TimeSpan ReadTimeOfDay()
		{
			TimeSpan result = default(TimeSpan);
			if (this.data == null)
			{
				int size = PlcType.GetSize(PlcTypeCode.TimeOfDay);
				result = NetworkByteConverter.ReadTimeSpanUnsigned(ReadBytes(size), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadTimeSpanUnsigned(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public TimeSpan ReadTimeOfDayAt(int offset)
		{
			TimeSpan result = default(TimeSpan);
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = this.ReadTimeOfDay();
			}
			else
			{
				result = NetworkByteConverter.ReadTimeSpanUnsigned(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public TimeSpan[] ReadTimeOfDayArray(int count)
		{
			TimeSpan[] array = new TimeSpan[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = this.ReadTimeOfDay();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int size = PlcType.GetSize(PlcTypeCode.TimeOfDay);
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadTimeSpanUnsigned(this.data, num2 + num * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public TimeSpan[] ReadTimeOfDayArrayAt(int offset, int count)
		{
			TimeSpan[] array = new TimeSpan[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadTimeOfDayArray(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.TimeOfDay);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadTimeSpanUnsigned(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Word values, sized by PlcType.GetSize(Word); ReadValue returns them as ushort.
		/// </summary>
		public override ushort ReadUInt16()
		{
			ushort result = 0;
			if (this.data == null)
			{
				int size = PlcType.GetSize(PlcTypeCode.Word);
				result = NetworkByteConverter.ReadUInt16(ReadBytes(size), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadUInt16(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public ushort ReadUInt16At(int offset)
		{
			ushort result = 0;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadUInt16();
			}
			else
			{
				result = NetworkByteConverter.ReadUInt16(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public ushort[] ReadUInt16Array(int count)
		{
			ushort[] array = new ushort[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = ReadUInt16();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int size = PlcType.GetSize(PlcTypeCode.Word);
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadUInt16(this.data, num2 + num * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public ushort[] ReadUInt16ArrayAt(int offset, int count)
		{
			ushort[] array = new ushort[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadUInt16Array(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.Word);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadUInt16(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// DWord values, sized by PlcType.GetSize(DWord).
		/// </summary>
		public override uint ReadUInt32()
		{
			uint result = 0u;
			if (this.data == null)
			{
				int size = PlcType.GetSize(PlcTypeCode.DWord);
				result = NetworkByteConverter.ReadUInt32(ReadBytes(size), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadUInt32(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public uint ReadUInt32At(int offset)
		{
			uint result = 0u;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadUInt32();
			}
			else
			{
				result = NetworkByteConverter.ReadUInt32(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public uint[] ReadUInt32Array(int count)
		{
			uint[] array = new uint[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = ReadUInt32();
				}
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.DWord);
				int num2 = (int)BaseStream.Position;
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadUInt32(this.data, num2 + num * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public uint[] ReadUInt32ArrayAt(int offset, int count)
		{
			uint[] array = new uint[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadUInt32Array(count);
			}
			else
			{
				int size = PlcType.GetSize(PlcTypeCode.DWord);
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadUInt32(this.data, offset + i * size);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// LWord values, with 8 bytes hard-coded like the other 64-bit readers.
		/// </summary>
		public override ulong ReadUInt64()
		{
			ulong result = 0uL;
			if (this.data == null)
			{
				result = NetworkByteConverter.ReadUInt64(ReadBytes(8), 0);
			}
			else
			{
				int num = (int)BaseStream.Position;
				result = NetworkByteConverter.ReadUInt64(this.data, num);
			}
			this.bitIndex = -1;
			return result;
		}

		public ulong ReadUInt64At(int offset)
		{
			ulong result = 0uL;
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				result = ReadUInt64();
			}
			else
			{
				result = NetworkByteConverter.ReadUInt64(this.data, offset);
			}
			this.bitIndex = -1;
			return result;
		}

		public ulong[] ReadUInt64Array(int count)
		{
			ulong[] array = new ulong[count];
			int num;
			int i;
			if (this.data == null)
			{
				for (i = 0; i < count; i++)
				{
					array[i] = ReadUInt64();
				}
			}
			else
			{
				int num2 = (int)BaseStream.Position;
				int num3 = 8;
				for (num = 0; num < count; num++)
				{
					array[num] = NetworkByteConverter.ReadUInt64(this.data, num2 + num * num3);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		public ulong[] ReadUInt64ArrayAt(int offset, int count)
		{
			ulong[] array = new ulong[count];
			if (this.data == null)
			{
				BaseStream.Seek((long)offset, SeekOrigin.Begin);
				array = this.ReadUInt64Array(count);
			}
			else
			{
				int num2 = 8;
				for (int i = 0; i < count; i++)
				{
					array[i] = NetworkByteConverter.ReadUInt64(this.data, offset + i * num2);
				}
			}
			this.bitIndex = -1;
			return array;
		}

		/// <summary>
		/// Returns the next character as an int through ReadChar, so the result is the raw byte
		/// value 0 to 255 and is never -1.
		/// </summary>
		public override int Read()
		{
			return ReadChar();
		}

		/// <summary>
		/// Copies count bytes from the current position into buffer at index and reports count as
		/// read. The buffer path never returns fewer bytes, and Array.Copy throws if the range runs
		/// past either array.
		/// </summary>
		public override int Read(byte[] buffer, int index, int count)
		{
			int result = 0;
			if (this.data == null)
			{
				result = base.Read(buffer, index, count);
			}
			else
			{
				int num = (int)BaseStream.Position;
				Array.Copy(this.data, num, buffer, index, count);
				result = count;
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// Converts count bytes at the current position to chars with the one-byte-per-char cast
		/// and copies them into buffer at index.
		/// </summary>
		public override int Read(char[] buffer, int index, int count)
		{
			int result = 0;
			if (this.data == null)
			{
				result = base.Read(buffer, index, count);
			}
			else
			{
				int num = (int)BaseStream.Position;
				byte[] array = new byte[count];
				Array.Copy(this.data, num, array, 0, count);
				Array.Copy(Array.ConvertAll<byte, char>(array, (byte b) => (char)b), 0, buffer, index, count);
				result = count;
			}
			this.bitIndex = -1;
			return result;
		}

		/// <summary>
		/// Routes the base method through ReadByteArray, so every ReadBytes call uses the
		/// buffer-backed read when a buffer is present.
		/// </summary>
		public override byte[] ReadBytes(int count)
		{
			return this.ReadByteArray(count);
		}

		/// <summary>
		/// Routes through ReadCharArray, so a plain byte-to-char cast takes the place of
		/// BinaryReader's encoding-based decoding.
		/// </summary>
		public override char[] ReadChars(int count)
		{
			return this.ReadCharArray(count);
		}
	}
}
