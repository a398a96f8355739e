/*
 * Holds the parameters of one controller access (area, block number, start byte, bit, element
 * count, type code and PC data type) in a SizeInfo descriptor, together with the value to send.
 * The public Set* overloads choose a type code and PC data type through the private Configure*
 * helpers, store everything with Configure and record a status in LastResult. Process then checks
 * the element count, sizes Buffer and dispatches on the type code to an encoder that fills Buffer
 * and ByteCount. Byte-swap, word-split and BCD helpers support the encoders. A Set* call must come
 * before Process, because Process reads only the descriptor and Value that the setters leave
 * behind.
 */
using System;

namespace PlcAccess
{
	
	/// <summary>
	///  Hilfsklasse um die Zugriffsparameter aufzunehmen
	/// </summary>
	internal partial class TagAccessor
	{
		/// <summary>
		/// Carries every access parameter. Configure writes its fields and the Get/Set accessors at
		/// the end of the class read them, so each parameter lives in a fixed field; the element
		/// count, for example, lives in Position.
		/// </summary>
		internal SizeInfo Descriptor; // access area
		/// <summary>
		/// Status of the last Set* call: 0, or -20 when an array holds fewer elements than
		/// requested. Process returns its own code and does not store it here.
		/// </summary>
		internal int LastResult; // return code
		/// <summary>
		/// Scalar or array as passed to a setter, boxed. Process treats any Array as a list of
		/// elements and anything else as a single element.
		/// </summary>
		internal System.Object Value; // data to transmit

		internal int[] ElementSizes = {1, 2, 2, 4, 4, 4, 8, 1};

		/// <summary>
		/// Process grows this only when it is too small and otherwise reuses it, so it may be
		/// longer than the encoded data; ByteCount, not Buffer.Length, marks the valid part.
		/// </summary>
		internal Byte[] Buffer; // read / write buffer
		/// <summary>
		/// Set by Process to ElementSize times the element count; EncodeString replaces it with the
		/// string length plus one.
		/// </summary>
		internal int ByteCount; // number of transmitted bytes
		/// <summary>
		/// Reset to 0 by Process before each encoder runs.
		/// </summary>
		internal int Offset; // run index of read/write buffer
		/// <summary>
		/// Bytes per element, taken from ProtocolClient.GetElementSize for the current type code.
		/// </summary>
		internal int ElementSize; // actual type len
		internal Byte ScratchByte;
		internal Byte ScratchByteTwo;
		internal int ScratchInt;
		internal UInt16 ScratchWord;
		internal Byte ScratchByteThree;
		internal UInt16 ScratchWordTwo;



		/// <summary>
		/// Konstruktor
		/// </summary>
		public TagAccessor() {
			Descriptor = new SizeInfo();
			// Total starts at -1 until SetTotal changes it, and LastResult starts at 0 so that
			// GetStatus reports success before any setter has run.
			Descriptor.Total = -1;
			LastResult = 0; // return code
		}



		/// <summary>
		/// Turns each value into a 16-bit word holding three BCD digits plus a range code in the
		/// top bits. The result is null as a whole if any value exceeds 9990000.
		/// </summary>
		private unsafe UInt16[] ToBcdWords(uint values, UInt16 count, bool reserved)
		{
			uint value;
			uint range;
			int length =(int) count;
			UInt16[] result = new UInt16[length];
			uint digit;
			int next;
			for (int i = 0; i < length; i = next)
			{
				value = ((uint*)(UIntPtr)values)[i];
				if (value > 9990000U)
				{
					// A single out-of-range value discards the whole result, not just that
					// element.
					result = null;
					break;
				}
				// Picks the smallest divisor that brings the value to at most 999. Each threshold
				// is 999 times its divisor: 9990 for 10, 99900 for 100, 999000 for 1000, otherwise
				// 10000. The range becomes 0, 4096, 8192 or 12288, which puts 0 to 3 into bits 12
				// and 13.
				range = 12288U;
				if (value <= 999000U)
				{
					range = 8192U;
				}
				if (value <= 99900U)
				{
					range = 4096U;
				}
				if (value <= 9990U)
				{
					range = 0U;
				}
				// Divides away the dropped digits and rounds up only when the remainder exceeds
				// half the divisor, so an exact half rounds down; the thresholds keep the rounded
				// result at or below 999. Example: 123456 takes range 8192, and 123456 / 1000
				// gives 123 with remainder 456, so no rounding and the result is 123.
				switch (range)
				{
				case 0U:
				{
					uint rest = value % 10U;
					value /= 10U;
					if (rest > 5U)
					{
						value += 1U;
					}
					break;
				}
				case 4096U:
				{
					uint rest = value % 100U;
					value /= 100U;
					if (rest > 50U)
					{
						value += 1U;
					}
					break;
				}
				case 8192U:
				{
					uint rest = value % 1000U;
					value /= 1000U;
					if (rest > 500U)
					{
						value += 1U;
					}
					break;
				}
				case 12288U:
				{
					uint rest = value % 10000U;
					value /= 10000U;
					if (rest > 5000U)
					{
						value += 1U;
					}
					break;
				}
				}
				// Packs hundreds, tens and units into bits 8-11, 4-7 and 0-3, then ORs in the
				// range code: 123 with range 8192 becomes 0x2123.
				digit = value / 100U;
				result[i] = (UInt16)(digit << 8);
				value -= digit * 100U;
				digit = value / 10U;
				result[i] |= (UInt16)((int)digit << 4);
				value -= digit * 10U;
				result[i] |= (UInt16)value;
				result[i] |= (UInt16)range;
				next = i + 1;
			}
			return result;
		}

			
		
		
		/// <summary>
		/// Copies length bytes one by one, from the lowest address upward; a length of zero or less
		/// copies nothing. Both pointers must cover length bytes.
		/// </summary>
		private unsafe void CopyBytes(void* target, void* source, int length)
		{
			byte* targetBytes = (Byte*) target;
			byte* sourceBytes = (byte*) source;
			for (int index = 0; index < length; index = index + 1)
			{
				targetBytes[index] = sourceBytes[index];
			}
		}

		/// <summary>
		/// LowWord keeps the low 16 bits of a 32-bit value and HighWord the top 16 bits; LowByte
		/// and HighByte do the same for the two bytes of a 16-bit value.
		/// </summary>
		private static UInt16 LowWord(uint value)
		{
			return (UInt16) value;
		}

		internal static UInt16 HighWord(uint value)
		{
			return (UInt16)(value >> 16);
		}

		internal static Byte LowByte(UInt16 value)
		{
			return (Byte)value;
		}

		internal static Byte HighByte(UInt16 value)
		{
			return (Byte)(value >> 8);
		}

			
		/// <summary>
		/// Swaps the two bytes of count consecutive 16-bit words in place; count is in words, not
		/// bytes.
		/// </summary>
		private unsafe void SwapWordArray(void* data, int count)
		{
			UInt16* words = (UInt16*)data;
			int index = 0;
			while (index < count)
			{
				words[index] = SwapBytes(words[index]);
				index++;
			}
		}

		/// <summary>
		/// Exchanges the two bytes: 0x1234 becomes 0x3412.
		/// </summary>
		private UInt16 SwapBytes(UInt16 value) {
			return 
				(UInt16)((value << 8 & 65280) + (value >> 8 & 255)); 
		}

		/// <summary>
		/// Reverses all four bytes by swapping each half and exchanging the halves: 0x11223344
		/// becomes 0x44332211.
		/// </summary>
		private UInt32 SwapBytes(UInt32 value) {
			return (UInt32)((UInt32)this.SwapBytes(TagAccessor.LowWord(value)) << 16) + this.SwapBytes(TagAccessor.HighWord(value));
		}

		/// <summary>
		/// Performs the same in-place reversal for count 32-bit values; count is in elements.
		/// </summary>
		private unsafe void SwapDWordArray(void* data, int count)
		{
			uint* words = (uint*)data;
			int index = 0;
			while (index < count)
			{
				words[index] = SwapBytes(words[index]);
				index++;
			}
		}



		/// <summary>
		/// Writes one byte of 0 or 1 for each index up to ByteCount, taking element i from an array
		/// Value or repeating a scalar Value. It returns -1 at the first value ToBitValue rejects,
		/// and any bytes already written stay in Buffer.
		/// </summary>
		private int EncodeBools()
		{
			Array array = Value as Array;
			for (int i = 0; i < ByteCount; i++)
			{
				// A result of -1 from ToBitValue marks a type it cannot map, and that aborts
				// encoding.
				int bit = ToBitValue((array != null) ? array.GetValue(i) : Value);
				if (bit < 0)
				{
					return -1;
				}
				Buffer[i] = (byte)bit;
			}
			return 0;
		}

		/// <summary>
		/// Maps a zero number, a zero char or false to 0, and any other value of those types to 1
		/// (NaN also gives 1, because NaN != 0). Null, strings and all other types give -1.
		/// </summary>
		private static int ToBitValue(Object value)
		{
			if (value is Boolean)
			{
				return(((Boolean) value)? 1: 0);
			}
			if (value is Byte)
			{
				return(((Byte) value)!=0? 1:0);
			}
			if (value is SByte)
			{
				return(((SByte) value)!=0? 1:0);
			}
			if (value is Char)
			{
				return(((Char) value) != 0? 1:0);
			}
			if (value is Int16)
			{
				return(((Int16) value)!=0? 1:0);
			}
			if (value is UInt16)
			{
				return(((UInt16) value)!=0? 1:0);
			}
			if (value is Int32)
			{
				return(((Int32) value)!=0? 1:0);
			}
			if (value is UInt32)
			{
				return(((UInt32) value)!=0? 1:0);
			}
			if (value is Int64)
			{
				return(((Int64) value)!=0? 1:0);
			}
			if (value is UInt64)
			{
				return(((UInt64) value)!=0? 1:0);
			}
			if (value is Single)
			{
				return(((Single) value) != 0f? 1: 0);
			}
			if (value is Double)
			{
				return(((Double) value)!=0.0? 1:0);
			}
			return(-1);
		}


	
		/// <summary>
		/// Writes a length-prefixed string: Buffer[0] holds the character count and each character
		/// follows as its low 8 bits. Example: "ABC" gives 3, 'A', 'B', 'C' and ByteCount 4. Value
		/// must be a non-null object whose type is exactly String; any other object gives -1.
		/// </summary>
		internal int EncodeString()
		{
			int result = 0;
			if (Value.GetType() == typeof(String))
			{
				string text = (string)Value;
				int length =(int) ((uint) text.Length);
				// Text longer than the buffer minus its length byte, or longer than the length byte
				// can count, is cut to fit.
				if ((long)length > (long) Buffer.Length - 1L)
				{
					length = Buffer.Length - 1;
				}
				if (length > Byte.MaxValue)
				{
					length = Byte.MaxValue;
				}
				// The length counts characters. Example: a 20-byte buffer holding "HELLO" gets 5
				// at index 0 and uses 6 bytes.
				Buffer[0] = (Byte) ((uint) length);
				for (int i = 0; i < length; i++)
				{
					Buffer[i + 1] = (Byte) text[i];
				}
				ByteCount = length + 1;
				// The element count is rewritten to the number of bytes actually produced, so it
				// matches the encoded size even when the text was cut.
				Descriptor.Position = ByteCount;
				return (int) result;
			}
			result = -1;
			
			return (int) result;
		}

		// Return (-1) means that Atomic is not converted
		internal int ReadNotSupported(Boolean option)
		{
			// The flag is ignored. Process routes type code 7, which the write-only setters store,
			// to this method, so those requests always end with -1.
			return(-1);
		}

		// Return (-1) means that Atomic is not converted
		internal int WriteNotSupported(Boolean option)
		{
			// Type code 8, which the read-back setters store, likewise always ends with -1.
			return(-1);
		}

		/// <summary>
		/// Konvertiert die PC-Daten in den Puffer
		/// </summary>
		/// <returns>0 bei Erfolg, -1 wenn die Daten nicht konvertierbar sind,
		/// -9 ohne Datenelemente, -20 bei zu wenigen Datenelementen</returns>
		internal int Process(bool option, bool sizeOption)
		{
			int result = 0;
			// Checks run in this order: no elements gives -9; then an array shorter than the
			// count, or a non-string scalar with a count above 1, gives -20. A string scalar may
			// have any count, because ConfigureString sets the count to its length plus one.
			if (GetCount()<=0)
			{
				return -9;
			}
			Array array = this.Value as Array;
			if (array != null)
			{
				if (array.Length < GetCount())
				{
					return -20;
				}
			}
			else if (!(this.Value is string) && GetCount()>1)
			{
				return -20;
			}
			// ElementSize depends on the type code and ByteCount scales with it. Example: a count
			// of 3 with an element size of 2 gives ByteCount 6.
			this.ElementSize = ProtocolClient.GetElementSize(this.Descriptor.Length, sizeOption);
			this.ByteCount = this.ElementSize * GetCount();
			// Reallocates only when the old buffer is missing or too small; a larger buffer from
			// an earlier call is kept.
			if (this.Buffer==null || this.Buffer.Length < this.ByteCount)
			{
				this.Buffer = new Byte[this.ByteCount];
			}
			this.Offset = 0;
			// Dispatches on the type code stored by Configure: 0 bits, 1 bytes, 2 and 3 words, 4
			// and 5 double words, 6 reals, 12 long reals, 10 and 11 64-bit values, 9 strings. Any
			// other code gives -1.
			switch (this.Descriptor.Length)
			{
				case 1:
					result = this.EncodeBytes();
					break;
				case 0:
					result = this.EncodeBools();
					break;
				case 2:
				case 3:
					result = this.EncodeWords();
					break;
				case 4:
				case 5:
					result = this.EncodeDoubleWords();
					break;
				case 6:
					result = this.EncodeReals(option);
					break;
				case 12:
					result = this.EncodeLongReals(option);
					break;
				case 10:
				case 11:
					result = this.EncodeLongWords();
					break;
				case 7:
					result = this.ReadNotSupported(sizeOption);
					break;
				case 8:
					result = this.WriteNotSupported(option);
					break;
				case 9:
					result = this.EncodeString();
					break;
				default:
					result = -1;
					break;
			}
			return (int) result;
		}





		
		/// <summary>
		/// Setzt die AreaInfo.
		/// </summary>
		/// <param name="area">Area</param>
		/// <param name="dbNumber">Nummer des Datenbausteins</param>
		/// <param name="count">Anzahl Datenelemente</param>
		/// <param name="start">Startbyte</param>
		/// <param name="bit">Startbit</param>
		/// <param name="type">S7-Typ</param>
		/// <param name="dataType">Der PC-Datentyp</param>
		/// <param name="value">Data</param>
		public void Configure(char area, int dbNumber, int count, int start, int bit, int type, PlcDataType dataType, Object value) {
			// Here the count comes before the start byte, while the public setters take the start
			// byte before the count; the Configure* helpers swap them. The area char is stored as
			// its integer code.
			Descriptor.Index = area; // Area
			Descriptor.Length = type; // Type
			Descriptor.Start = dbNumber; // Number of DB
			Descriptor.Position = count; // Number of elements
			Descriptor.Group = start; // Starting byte
			Descriptor.Flags = bit; // Starting bit
			// Keeps the PC data type as its enum integer, which GetPcType returns.
			Descriptor.Limit = (int) dataType;
			this.Value = value;
		}

		private void ApplyConfiguration(char area, int dbNumber, int count, int start, int bit, int type, PlcDataType dataType, object value)
		{
			Configure(area, dbNumber, count, start, bit, type, dataType, value);
		}

		/// <summary>
		/// Bit access is the only kind that keeps the bit argument; every other Configure* helper
		/// passes bit 0 along with its fixed type code.
		/// </summary>
		private void ConfigureBits(char area, int dbNumber, int count, int start, int bit, PlcDataType dataType, object value) {
			ApplyConfiguration(area, dbNumber, count, start, bit, 0, dataType, value);
		}

		/// <summary>
		/// Uses type code 1. The helpers below use 2 for words, 3 for ints, 4 for double words, 5
		/// for double ints, 10 for long ints, 11 for long words, 6 for reals and 12 for long reals,
		/// matching the dispatch in Process.
		/// </summary>
		private void ConfigureBytes(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 1, dataType, value);
		}

		private void ConfigureWords(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 2, dataType, value);
		}

		private void ConfigureInts(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 3, dataType, value);
		}

		private void ConfigureDoubleWords(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 4, dataType, value);
		}

		private void ConfigureDoubleInts(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 5, dataType, value);
		}

		private void ConfigureLongInts(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 10, dataType, value);
		}

		private void ConfigureLongWords(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 11, dataType, value);
		}

		
		private void ConfigureReals(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 6, dataType, value);
		}

		private void ConfigureLongReals(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 12, dataType, value);
		}

		/// <summary>
		/// Uses type code 7, which Process answers with -1.
		/// </summary>
		private void ConfigureWriteOnly(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 7, dataType, value);
		}

		/// <summary>
		/// Uses type code 8, which Process also answers with -1.
		/// </summary>
		private void ConfigureReadBack(char area, int dbNumber, int count, int start, PlcDataType dataType, Object value)
		{
			ApplyConfiguration(area, dbNumber, count, start, 0, 8, dataType, value);
		}



		/// <summary>
		/// Setzt die AreaInfo für einen Bitzugriff.
		/// </summary>
		/// <param name="area">die S7-Area</param>
		/// <param name="dbNumber">Datenbaustein</param>
		/// <param name="start">Wo beginnen wir</param>
		/// <param name="bit">Im Byte</param>
		/// <param name="count">Wieviele Basiselemente wollen wir</param>
		/// <param name="value">Data</param>
		/// <returns>Return-Code</returns>
		public int SetBits(char area, int dbNumber, int start, int bit, int count, byte value)
		{
			// A scalar always reports 0, and EncodeBools later repeats it for every index.
			this.ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Byte, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, byte[] value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Byte, value);
			// An array must hold at least count elements, otherwise the status is -20. The value
			// must not be null, because its length is read after Configure has already stored it.
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, sbyte value)
		{
			// sbyte values are tagged with PlcDataType.Byte, the same as byte.
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Byte, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, sbyte[] value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Byte, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, char value)
		{
			// char values are tagged with PlcDataType.Int16.
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Int16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, char[] value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Int16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, short value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Int16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, short[] value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Int16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, ushort value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.UInt16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, ushort[] value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.UInt16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, int value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Int32, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, int[] value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Int32, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, uint value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.UInt32, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, uint[] value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.UInt32, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, float value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Single, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, float[] value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Single, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, double value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Double, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBits(char area, int dbNumber, int start, int bit, int count, double[] value)
		{
			ConfigureBits(area, dbNumber, count, start, bit, PlcDataType.Double, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		/// <summary>
		/// Follows the same pattern as SetBits, with type code 1 and bit 0: scalars always succeed
		/// and arrays shorter than count give -20.
		/// </summary>
		public int SetBytes(char area, int dbNumber, int start, int count, byte value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Byte, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, byte[] value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Byte, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, sbyte value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Byte, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, sbyte[] value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Byte, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, short value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Int16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, short[] value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Int16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, char value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Int16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, char[] value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Int16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, ushort value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.UInt16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, ushort[] value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.UInt16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, int value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Int32, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, int[] value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Int32, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, uint value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.UInt32, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, uint[] value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.UInt32, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, float value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Single, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, float[] value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Single, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, double value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Double, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetBytes(char area, int dbNumber, int start, int count, double[] value)
		{
			ConfigureBytes(area, dbNumber, count, start, PlcDataType.Double, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		/// <summary>
		/// Uses type code 2. SetInts below uses 3 with the same PC types, so only the code handed
		/// to Process differs.
		/// </summary>
		public int SetWords(char area, int dbNumber, int start, int count, short value)
		{
			this.ConfigureWords(area, dbNumber, count, start, PlcDataType.Int16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetWords(char area, int dbNumber, int start, int count, short[] value)
		{
			this.ConfigureWords(area, dbNumber, count, start, PlcDataType.Int16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetWords(char area, int dbNumber, int start, int count, ushort value)
		{
			this.ConfigureWords(area, dbNumber, count, start, PlcDataType.UInt16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetWords(char area, int dbNumber, int start, int count, ushort[] value)
		{
			this.ConfigureWords(area, dbNumber, count, start, PlcDataType.UInt16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetInts(char area, int dbNumber, int start, int count, short value)
		{
			this.ConfigureInts(area, dbNumber, count, start, PlcDataType.Int16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetInts(char area, int dbNumber, int start, int count, short[] value)
		{
			this.ConfigureInts(area, dbNumber, count, start, PlcDataType.Int16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetInts(char area, int dbNumber, int start, int count, ushort value)
		{
			this.ConfigureInts(area, dbNumber, count, start, PlcDataType.UInt16, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetInts(char area, int dbNumber, int start, int count, ushort[] value)
		{
			this.ConfigureInts(area, dbNumber, count, start, PlcDataType.UInt16, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		/// <summary>
		/// Uses type code 4; SetDoubleInts uses 5.
		/// </summary>
		public int SetDoubleWords(char area, int dbNumber, int start, int count, int value)
		{
			this.ConfigureDoubleWords(area, dbNumber, count, start, PlcDataType.Int32, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetDoubleWords(char area, int dbNumber, int start, int count, int[] value)
		{
			this.ConfigureDoubleWords(area, dbNumber, count, start, PlcDataType.Int32, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetDoubleWords(char area, int dbNumber, int start, int count, uint value)
		{
			this.ConfigureDoubleWords(area, dbNumber, count, start, PlcDataType.UInt32, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetDoubleWords(char area, int dbNumber, int start, int count, uint[] value)
		{
			this.ConfigureDoubleWords(area, dbNumber, count, start, PlcDataType.UInt32, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetDoubleInts(char area, int dbNumber, int start, int count, int value)
		{
			this.ConfigureDoubleInts(area, dbNumber, count, start, PlcDataType.Int32, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetDoubleInts(char area, int dbNumber, int start, int count, int[] value)
		{
			this.ConfigureDoubleInts(area, dbNumber, count, start, PlcDataType.Int32, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetDoubleInts(char area, int dbNumber, int start, int count, uint value)
		{
			this.ConfigureDoubleInts(area, dbNumber, count, start, PlcDataType.UInt32, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetDoubleInts(char area, int dbNumber, int start, int count, uint[] value)
		{
			this.ConfigureDoubleInts(area, dbNumber, count, start, PlcDataType.UInt32, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		/// <summary>
		/// Signed 64-bit values take type code 10, and unsigned ones in SetLongWords take 11.
		/// </summary>
		public int SetLongInts(char area, int dbNumber, int start, int count, long value)
		{
			this.ConfigureLongInts(area, dbNumber, count, start, PlcDataType.Int64, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetLongInts(char area, int dbNumber, int start, int count, long[] value)
		{
			this.ConfigureLongInts(area, dbNumber, count, start, PlcDataType.Int64, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetLongWords(char area, int dbNumber, int start, int count, ulong value)
		{
			this.ConfigureLongWords(area, dbNumber, count, start, PlcDataType.UInt64, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetLongWords(char area, int dbNumber, int start, int count, ulong[] value)
		{
			this.ConfigureLongWords(area, dbNumber, count, start, PlcDataType.UInt64, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetReals(char area, int dbNumber, int start, int count, float value)
		{
			this.ConfigureReals(area, dbNumber, count, start, PlcDataType.Single, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetReals(char area, int dbNumber, int start, int count, float[] value)
		{
			this.ConfigureReals(area, dbNumber, count, start, PlcDataType.Single, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		/// <summary>
		/// A double passed to SetReals keeps type code 6 but is tagged PlcDataType.Double, whereas
		/// SetLongReals uses code 12.
		/// </summary>
		public int SetReals(char area, int dbNumber, int start, int count, double value)
		{
			this.ConfigureReals(area, dbNumber, count, start, PlcDataType.Double, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetReals(char area, int dbNumber, int start, int count, double[] value)
		{
			this.ConfigureReals(area, dbNumber, count, start, PlcDataType.Double, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		public int SetLongReals(char area, int dbNumber, int start, int count, double value)
		{
			this.ConfigureLongReals(area, dbNumber, count, start, PlcDataType.Double, value);
			this.LastResult = 0;
			return this.LastResult;
		}

		public int SetLongReals(char area, int dbNumber, int start, int count, double[] value)
		{
			this.ConfigureLongReals(area, dbNumber, count, start, PlcDataType.Double, value);
			this.LastResult = ((value.GetLength(0) >= count) ? 0 : -20);
			return this.LastResult;
		}

		/// <summary>
		/// The count is the character count plus one length byte, or 1 when value is not a string
		/// (null included). The start byte passed on is one past the caller's start. Example: start
		/// 10 with "AB" gives count 3 and start byte 11.
		/// </summary>
		private void ConfigureString(char area, int dbNumber, int start, PlcDataType dataType, Object value)
		{
			if (value is string)
			{
				string text = (string) value;
				SetCount(text.Length + 1);
			}
			else
			{
				SetCount(1);
			}
			start++;
			// GetCount is read back because ApplyConfiguration overwrites the count field with its
			// argument.
			ApplyConfiguration(area, dbNumber, GetCount(), start, 0, 9, dataType, value);
		}

		public int SetString(char area, int dbNumber, int start, string value)
		{
			// LastResult is left untouched, so GetStatus still reports the previous setter's code.
			this.ConfigureString(area, dbNumber, start, PlcDataType.String, value);
			return 0;
		}
		
		/// <summary>
		/// Stores type code 7. The status reflects only the array length check, even though Process
		/// rejects this code.
		/// </summary>
		public int SetWriteOnly(char area, int dbNumber, int start, int count, int value) {
			ConfigureWriteOnly(area, dbNumber, count, start, PlcDataType.Int32, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetWriteOnly(char area, int dbNumber, int start, int count, int[] value) {
			ConfigureWriteOnly(area, dbNumber, count, start, PlcDataType.Int32, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}
			
		public int SetWriteOnly(char area, int dbNumber, int start, int count, uint value) {
			ConfigureWriteOnly(area, dbNumber, count, start, PlcDataType.UInt32, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetWriteOnly(char area, int dbNumber, int start, int count, uint[] value) {
			ConfigureWriteOnly(area, dbNumber, count, start, PlcDataType.UInt32, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}
			
		public int SetWriteOnly(char area, int dbNumber, int start, int count, float value) {
			ConfigureWriteOnly(area, dbNumber, count, start, PlcDataType.Single, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetWriteOnly(char area, int dbNumber, int start, int count, float[] value) {
			ConfigureWriteOnly(area, dbNumber, count, start, PlcDataType.Single, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}
			
		public int SetWriteOnly(char area, int dbNumber, int start, int count, double value) {
			ConfigureWriteOnly(area, dbNumber, count, start, PlcDataType.Double, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetWriteOnly(char area, int dbNumber, int start, int count, double[] value) {
			ConfigureWriteOnly(area, dbNumber, count, start, PlcDataType.Double, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}

		// für S5-Rücklesekompatibilität
		public int SetReadBack(char area, int dbNumber, int start, int count, ref short value) {
			// The ref argument is only read: it is boxed into Value as a copy, and nothing is
			// written back to the caller.
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Int16, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetReadBack(char area, int dbNumber, int start, int count, short[] value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Int16, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}

		// für S5-Rücklesekompatibilität
		public int SetReadBack(char area, int dbNumber, int start, int count, ref char value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Int16, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetReadBack(char area, int dbNumber, int start, int count, char[] value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Int16, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}

		// für S5-Rücklesekompatibilität
		public int SetReadBack(char area, int dbNumber, int start, int count, ref ushort value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.UInt16, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetReadBack(char area, int dbNumber, int start, int count, ushort[] value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.UInt16, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}

		// für S5-Rücklesekompatibilität
		public int SetReadBack(char area, int dbNumber, int start, int count, ref int value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Int32, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetReadBack(char area, int dbNumber, int start, int count, int[] value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Int32, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}

		// für S5-Rücklesekompatibilität
		public int SetReadBack(char area, int dbNumber, int start, int count, ref uint value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.UInt32, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetReadBack(char area, int dbNumber, int start, int count, uint[] value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.UInt32, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}

		// für S5-Rücklesekompatibilität
		public int SetReadBack(char area, int dbNumber, int start, int count, ref float value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Single, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetReadBack(char area, int dbNumber, int start, int count, float[] value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Single, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}

		// für S5-Rücklesekompatibilität
		public int SetReadBack(char area, int dbNumber, int start, int count, ref double value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Double, value);
			LastResult = 0;
			return LastResult;
		}
			
		public int SetReadBack(char area, int dbNumber, int start, int count, double[] value) {
			ConfigureReadBack(area, dbNumber, count, start, PlcDataType.Double, value);
			LastResult = (value.GetLength(0) >= count)? 0 : -20;
			return LastResult;
		}
			
		/// <summary>
		/// Liefert den Returncode des letzten Aufrufs
		/// </summary>
		/// <returns>Return-Code</returns>
		public int GetStatus() {
			// Reflects the last Set* call (SetString excepted) or SetStatus; results from Process
			// are not stored here.
			return LastResult;
		}
			
		// Setter & Getter
		/// <summary>
		/// Setzt den Return-Code
		/// </summary>
		/// <param name="status">Return-Code</param>
		public void SetStatus(int status) {
			// Overwrites the status the setters recorded; within this class only GetStatus reads
			// it.
			LastResult = status;
		}
			
		/// <summary>
		/// Liefert die Area
		/// </summary>
		/// <returns>Area</returns>
		public int GetArea() {
			// Returns the area as the integer code of the char given to the setters.
			return Descriptor.Index;
		}
			
		/// <summary>
		/// Setzt die Area
		/// </summary>
		/// <param name="area">Area</param>
		public void SetArea(int area) {
			Descriptor.Index = area;
		}
			
		/// <summary>
		/// Liefert den S7-Type
		/// </summary>
		/// <returns>S7-Type</returns>
		public int GetDataType() {
			// Changing this type code changes which encoder Process selects.
			return Descriptor.Length;
		}
			
		/// <summary>
		/// Setzt den S7-Type
		/// </summary>
		/// <param name="type">S7-Type</param>
		public void SetDataType(int type) {
			Descriptor.Length = type;
		}
			
		/// <summary>
		/// Liefert die DB-Nummer
		/// </summary>
		/// <returns>DB-Nummer</returns>
		public int GetDbNumber() {
			return Descriptor.Start;
		}
			
		/// <summary>
		/// Setzt die DB-Nummer
		/// </summary>
		/// <param name="dbNumber">DB-Nummer</param>
		public void SetDbNumber(int dbNumber) {
			Descriptor.Start = dbNumber;
		}
			
		/// <summary>
		/// Liefert die Anzahl Datenelemente
		/// </summary>
		/// <returns>Anzahl Datenelemente</returns>
		public int GetCount() {
			// Process rejects counts of 0 or less with -9, and EncodeString overwrites this value.
			return Descriptor.Position;
		}
			
		/// <summary>
		/// Setzt die Anzahl Datenelemente
		/// </summary>
		/// <param name="count">Die Anzahl Datenelemente</param>
		public void SetCount(int count) {
			// ConfigureString uses this before ApplyConfiguration writes the same field again.
			Descriptor.Position = count;
		}
			
		/// <summary>
		/// Liefert den Startpunkt im DB
		/// </summary>
		/// <returns>Byteposition im DB</returns>
		public int GetStartByte() {
			// Returns the start byte as Configure stored it; for strings it is one past the value
			// given to SetString.
			return Descriptor.Group;
		}
			
		/// <summary>
		/// Setzt den Startpunkt im DB
		/// </summary>
		/// <param name="start">Byteposition im DB</param>
		public void SetStartByte(int start) {
			Descriptor.Group = start;
		}
			
		/// <summary>
		/// Liefert das Startbit
		/// </summary>
		/// <returns>Startbit</returns>
		public int GetBit() {
			// Only the bit setters store a nonzero value here; all other setters write 0.
			return Descriptor.Flags;
		}
			
		/// <summary>
		/// Setzt das Startbit
		/// </summary>
		/// <param name="bit">Startbit</param>
		public void SetBit(int bit) {
			Descriptor.Flags = bit;
		}
			
		/// <summary>
		/// Liefert den PC-Datentyp
		/// </summary>
		/// <returns>PC-Datentyp</returns>
		public int GetPcType() {
			return Descriptor.Limit;
		}
			
		/// <summary>
		/// Setzt den PC-Datentyp
		/// </summary>
		/// <param name="pcType">Der PC-Datentyp</param>
		public void SetPcType(int pcType) {
			Descriptor.Limit = pcType;
		}
			
		public int GetTotal() {
			// Set to -1 by the constructor. Configure never touches it, so it survives
			// reconfiguration.
			return Descriptor.Total;
		}
			
		public void SetTotal(int total) {
			Descriptor.Total = total;
		}
			
		public int GetExtraCount() {
			// Like Total, Count and Step are not written by Configure and keep their values across
			// setter calls.
			return Descriptor.Count;
		}
			
		public void SetExtraCount(int count) {
			Descriptor.Count = count;
		}
			
		public int GetStep() {
			return Descriptor.Step;
		}
			
		public void SetStep(int step) {
			Descriptor.Step = step;
		}
	}	
}
