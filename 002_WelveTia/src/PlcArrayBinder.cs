/*
 * Moves one tag's value between .NET values and raw controller memory through the ExchangeBytes,
 * ExchangeData and ExchangeNumeric delegates, choosing the raw element type and the delegate from
 * the tag's PlcDataType. The constructor makes one read transfer sized by the element count and
 * then writes the initial value. SetValue converts its argument to raw form, writes it, and then
 * stores it through the base. Every transfer builds the area character, area number and byte
 * offset, plus the bit index for Bool, from a newly created address.
 */
using System;
using System.Runtime.CompilerServices;

sealed class PlcArrayBinder<T0, T1> : TypedVariable3<T0[], T1>
{
	public PlcArrayBinder(PlcTag e, T1 @as)
		: base(e, @as)
	{
		PlcDataType dataType = GetTag().GetDataType();
		// Each data type maps to a raw element type: for example, Int reads as short, DWord as
		// uint, Date and S5Time as ushort, and DateTime and DateTimeLong as bytes. Any type not
		// listed throws NotSupportedException, so no binder exists for an unsupported type.
		if (dataType == PlcDataType.Bool)
		{
			ReadBits(new ReadIndexed<byte>(Exchange));
		}
		else if (dataType == PlcDataType.Byte)
		{
			ReadValues(new ReadSimple<byte>(Exchange));
		}
		else if (dataType == PlcDataType.Char)
		{
			ReadValues(new ReadSimple<char>(Exchange));
		}
		else if (dataType == PlcDataType.Double)
		{
			ReadValues(new ReadSimple<double>(Exchange));
		}
		else if (dataType == PlcDataType.Int)
		{
			ReadValues(new ReadSimple<short>(Exchange));
		}
		else if (dataType == PlcDataType.DInt)
		{
			ReadValues(new ReadSimple<int>(Exchange));
		}
		else if (dataType == PlcDataType.LInt)
		{
			ReadValues(new ReadSimple<long>(Exchange));
		}
		else if (dataType == PlcDataType.Real)
		{
			ReadValues(new ReadSimple<float>(Exchange));
		}
		else if (dataType == PlcDataType.LReal)
		{
			ReadValues(new ReadSimple<double>(Exchange));
		}
		else if (dataType == PlcDataType.Word)
		{
			ReadValues(new ReadSimple<ushort>(Exchange));
		}
		else if (dataType == PlcDataType.DWord)
		{
			ReadValues(new ReadSimple<uint>(Exchange));
		}
		else if (dataType == PlcDataType.LWord)
		{
			ReadValues(new ReadSimple<ulong>(Exchange));
		}
		else if (dataType == PlcDataType.Date)
		{
			ReadValues(new ReadSimple<ushort>(Exchange));
		}
		else if (dataType == PlcDataType.DateTime)
		{
			ReadValues(new ReadSimple<byte>(Exchange));
		}
		else if (dataType == PlcDataType.DateTimeLong)
		{
			ReadValues(new ReadSimple<byte>(Exchange));
		}
		else if (dataType == PlcDataType.S5Time)
		{
			ReadValues(new ReadSimple<ushort>(Exchange));
		}
		else if (dataType == PlcDataType.Time)
		{
			ReadValues(new ReadSimple<int>(Exchange));
		}
		else
		{
			if (dataType != PlcDataType.TimeOfDay)
			{
				throw new NotSupportedException();
			}
			ReadValues(new ReadSimple<uint>(Exchange));
		}
		// The initial value goes to memory during construction, so a failing conversion or
		// transfer fails the constructor.
		SetValue(@as);
	}

	[SpecialName]
	public override object? GetRawValue()
	{
		return base.GetRawValue();
	}

	[SpecialName]
	public override void SetRawValue(object? e)
	{
		PlcDataType dataType = GetTag().GetDataType();
		if (dataType == PlcDataType.Bool)
		{
			// Convert.ToByte maps true to 1 and false to 0, and the result is written as one bit
			// at the address's bit index.
			byte tRawValue = Convert.ToByte(e);
			WriteBit(new WriteIndexed<byte>(Exchange), tRawValue);
		}
		else if (dataType == PlcDataType.Byte)
		{
			byte tRawValue2 = Convert.ToByte(e);
			WriteValue(new WriteSimple<byte>(Exchange), tRawValue2);
		}
		else if (dataType == PlcDataType.Char)
		{
			// Only the first byte of the converted character is written.
			byte tRawValue3 = ByteConverter.WriteChar(Convert.ToChar(e))[0];
			WriteValue(new WriteSimple<byte>(Exchange), tRawValue3);
		}
		else if (dataType == PlcDataType.Double)
		{
			double tRawValue4 = Convert.ToDouble(e);
			WriteValue(new WriteSimple<double>(Exchange), tRawValue4);
		}
		else if (dataType == PlcDataType.Int)
		{
			// Convert throws OverflowException for out-of-range input, for example 40000 for Int;
			// null converts to 0.
			short tRawValue5 = Convert.ToInt16(e);
			WriteValue(new WriteSimple<short>(Exchange), tRawValue5);
		}
		else if (dataType == PlcDataType.DInt)
		{
			int tRawValue6 = Convert.ToInt32(e);
			WriteValue(new WriteSimple<int>(Exchange), tRawValue6);
		}
		else if (dataType == PlcDataType.LInt)
		{
			long tRawValue7 = Convert.ToInt64(e);
			WriteValue(new WriteSimple<long>(Exchange), tRawValue7);
		}
		else if (dataType == PlcDataType.Real)
		{
			float tRawValue8 = Convert.ToSingle(e);
			WriteValue(new WriteSimple<float>(Exchange), tRawValue8);
		}
		else if (dataType == PlcDataType.LReal)
		{
			double tRawValue9 = Convert.ToDouble(e);
			WriteValue(new WriteSimple<double>(Exchange), tRawValue9);
		}
		else if (dataType == PlcDataType.Word)
		{
			ushort tRawValue10 = Convert.ToUInt16(e);
			WriteValue(new WriteSimple<ushort>(Exchange), tRawValue10);
		}
		else if (dataType == PlcDataType.DWord)
		{
			uint tRawValue11 = Convert.ToUInt32(e);
			WriteValue(new WriteSimple<uint>(Exchange), tRawValue11);
		}
		else if (dataType == PlcDataType.LWord)
		{
			ulong tRawValue12 = Convert.ToUInt64(e);
			WriteValue(new WriteSimple<ulong>(Exchange), tRawValue12);
		}
		else if (dataType == PlcDataType.Date)
		{
			// Stores whole days since DateTag.MinDate, so a date 10.5 days after it is written as
			// 10. A non-DateTime argument throws on the cast.
			TimeSpan timeSpan = ((DateTime)e).Subtract(DateTag.MinDate);
			ushort tRawValue13 = (ushort)timeSpan.TotalDays;
			WriteValue(new WriteSimple<ushort>(Exchange), tRawValue13);
		}
		else if (dataType == PlcDataType.DateTime)
		{
			// The encoded bytes go out as one run that starts at the byte offset.
			byte[] tRawValues = DateTimeVariable2.ToBytes((DateTime)e);
			WriteValues(new WriteSimple<byte>(Exchange), tRawValues);
		}
		else if (dataType == PlcDataType.DateTimeLong)
		{
			byte[] tRawValues2 = DateTimeVariable.EncodeBytes((DateTime)e);
			WriteValues(new WriteSimple<byte>(Exchange), tRawValues2);
		}
		else if (dataType == PlcDataType.S5Time)
		{
			ushort tRawValue14 = NativeS5Time.FromTimeSpan((TimeSpan)e);
			WriteValue(new WriteSimple<ushort>(Exchange), tRawValue14);
		}
		else if (dataType == PlcDataType.Time)
		{
			TimeSpan timeSpan = (TimeSpan)e;
			// Milliseconds are truncated to int: 1.5 s is written as 1500.
			int tRawValue15 = (int)timeSpan.TotalMilliseconds;
			WriteValue(new WriteSimple<int>(Exchange), tRawValue15);
		}
		else if (dataType == PlcDataType.TimeOfDay)
		{
			TimeSpan timeSpan = (TimeSpan)e;
			uint tRawValue16 = (uint)timeSpan.TotalMilliseconds;
			WriteValue(new WriteSimple<uint>(Exchange), tRawValue16);
		}
		// The base value changes only after the raw write returns, so a throwing conversion or
		// transfer leaves it as it was.
		base.SetRawValue(e);
	}

	private void WriteValue<TRawData>(WriteSimple<TRawData> e, TRawData @as)
	{
		// A single value travels as a one-element array with a count of 1.
		WriteValues(e, new TRawData[1] { @as });
	}

	private void WriteValues<TRawData>(WriteSimple<TRawData> e, TRawData[] @as)
	{
		PlcAddress2 address = GetTag().Create();
		// An area number of -1 is passed as 0; other numbers pass through unchanged.
		e(DataTypeMapper.ToChar(address.GetAreaType()), address.GetAreaNumber() == -1 ? 0 : address.GetAreaNumber(), address.GetByteOffset(), @as.Length, @as);
	}

	private void WriteBit<TRawData>(WriteIndexed<TRawData> e, TRawData @as)
	{
		WriteBits(e, new TRawData[1] { @as });
	}

	private void WriteBits<TRawData>(WriteIndexed<TRawData> e, TRawData[] @as)
	{
		PlcAddress2 address = GetTag().Create();
		e(DataTypeMapper.ToChar(address.GetAreaType()), address.GetAreaNumber() == -1 ? 0 : address.GetAreaNumber(), address.GetByteOffset(), address.GetBitIndex(), @as.Length, @as);
	}

	private void ReadValues<TRawData>(ReadSimple<TRawData> e)
	{
		PlcAddress2 address = GetTag().Create();
		// The buffer is sized by GetElementCount, and its length is the count requested.
		TRawData[] array = new TRawData[GetCount()];
		e(DataTypeMapper.ToChar(address.GetAreaType()), address.GetAreaNumber() == -1 ? 0 : address.GetAreaNumber(), address.GetByteOffset(), array.Length, array);
	}

	private void ReadBits<TRawData>(ReadIndexed<TRawData> e)
	{
		PlcAddress2 address = GetTag().Create();
		TRawData[] array = new TRawData[GetCount()];
		e(DataTypeMapper.ToChar(address.GetAreaType()), address.GetAreaNumber() == -1 ? 0 : address.GetAreaNumber(), address.GetByteOffset(), address.GetBitIndex(), array.Length, array);
	}

	/// <summary>
	/// Delegate parameters, in order: area character, area number, byte offset, bit index (indexed
	/// forms only), element count, buffer.
	/// </summary>
	private delegate int ReadSimple<T2>(char p0, int p1, int p2, int p3, T2[] p4);

	private delegate int ReadIndexed<T2>(char p0, int p1, int p2, int p3, int p4, T2[] p5);

	private delegate int WriteIndexed<T2>(char p0, int p1, int p2, int p3, int p4, T2[] p5);

	private delegate int WriteSimple<T2>(char p0, int p1, int p2, int p3, T2[] p4);
}
