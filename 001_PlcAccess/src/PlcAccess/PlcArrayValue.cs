/*
 * Mirrors an array of typed values between .NET and a PLC data area. The constructor picks a read
 * handler from the PLC type code and fills currentValues from the device. It then writes the
 * supplied values back through SetValue. SetValue converts the incoming sequence to the raw
 * element type for that code, hands it to a matching write handler, and finally stores it through
 * the base class. All four read and write helpers take the operand type, operand number, byte
 * number and, for bits, the bit number from the same address of GetPlcType, so both directions
 * target the same location.
 */
using System;
using System.Collections;
using System.Linq;
using WelveTia.Advanced;

namespace PlcAccess;

/// <summary>Represents an array of values located in the data space of a PLC device.</summary>
/// <typeparam name="T0">The .NET Framework data type that represents the format of the values of this object.</typeparam>
/// <typeparam name="T1">The .NET Framework data type that represents the raw format of the values of this object.</typeparam>
internal sealed class PlcArrayValue<T0, T1> : TypedValue<T0[], T1[]>
{
	/// <summary>Specifies the values most recently read from the device data space.</summary>
	private T0[] currentValues;

	/// <summary>Initializes a new instance of the <see cref="PlcArrayValue{T0, T1}"/> class.</summary>
	/// <param name="plcType">Represents the PLC type information of this object.</param>
	/// <param name="values">Represents the values stored in the device data space represented by this object.</param>
	/// <exception cref="NotSupportedException"><typeparamref name="T0"/> represents a base type that is currently not supported by <see cref="PlcArrayValue{T0, T1}"/>.</exception>
	public PlcArrayValue(PlcType plcType, T1[] values)
		: base(plcType, values)
	{
		// The type code decides both the raw element type and which handler is called. The same
		// mapping is repeated in SetValue, so a code added here must also be added there.
		var type = this.GetPlcType().TypeCode;
		// Bool is the only code routed through the bit handlers, which also pass the address's bit
		// number; every other code reads whole elements starting at the byte number.
		if (type == PlcTypeCode.Bool) this.ReadBits(new ReadBitsHandler<byte>(this.Q));
		else if (type == PlcTypeCode.Byte) this.ReadValues(new ReadBytesHandler<byte>(this.Q));
		else if (type == PlcTypeCode.Char) this.ReadValues(new ReadBytesHandler<char>(this.Q));
		else if (type == PlcTypeCode.Double) this.ReadValues(new ReadBytesHandler<double>(this.V));
		else if (type == PlcTypeCode.Int) this.ReadValues(new ReadBytesHandler<short>(this.x));
		else if (type == PlcTypeCode.DInt) this.ReadValues(new ReadBytesHandler<int>(this.V));
		else if (type == PlcTypeCode.LInt) this.ReadValues(new ReadBytesHandler<long>(this.Q));
		else if (type == PlcTypeCode.Real) this.ReadValues(new ReadBytesHandler<float>(this.V));
		else if (type == PlcTypeCode.LReal) this.ReadValues(new ReadBytesHandler<double>(this.x));
		else if (type == PlcTypeCode.Word) this.ReadValues(new ReadBytesHandler<ushort>(this.V));
		else if (type == PlcTypeCode.DWord) this.ReadValues(new ReadBytesHandler<uint>(this.V));
		else if (type == PlcTypeCode.LWord) this.ReadValues(new ReadBytesHandler<ulong>(this.Q));
		else throw new NotSupportedException();
		// Runs only after the read has returned. An unsupported type code has already thrown
		// above, so nothing is ever written for it from the constructor.
		this.SetValue(values);
	}

	/// <summary>Gets the values of this object.</summary>
	/// <returns>The current values of this object.</returns>
	public override object GetValue()
		=> base.GetValue();

	/// <summary>Writes the values to the device data space represented by this object.</summary>
	/// <param name="value">The values to write.</param>
	public override void SetValue(object value)
	{
		// Unlike the constructor, an unmatched type code here throws nothing: no handler runs and
		// the value is only passed on to the base class.
		var type = this.GetPlcType().TypeCode;
		if (type == PlcTypeCode.Bool)
		{
			// Bits are sent as one byte each, true as 1 and false as 0, so { true, false, true }
			// is written as { 1, 0, 1 }.
			var values = SequenceHelper.Q<bool>((IEnumerable)value).Select(element => element ? (byte)1 : (byte)0).ToArray();
			this.WriteBits(new WriteBitsHandler<byte>(this.Q), values);
		}
		else if (type == PlcTypeCode.Byte)
		{
			var values = SequenceHelper.Q<byte>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<byte>(this.Q), values);
		}
		else if (type == PlcTypeCode.Char)
		{
			// Each char is reduced to the first byte that NetworkByteConverter.ToBytes returns for
			// it, so exactly one byte per character reaches the device.
			var values = SequenceHelper.Q<char>((IEnumerable)value).Select(element => NetworkByteConverter.ToBytes(element)[0]).ToArray();
			this.WriteValues(new WriteBytesHandler<byte>(this.Q), values);
		}
		else if (type == PlcTypeCode.Double)
		{
			var values = SequenceHelper.Q<double>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<double>(this.V), values);
		}
		else if (type == PlcTypeCode.Int)
		{
			var values = SequenceHelper.Q<short>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<short>(this.x), values);
		}
		else if (type == PlcTypeCode.DInt)
		{
			var values = SequenceHelper.Q<int>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<int>(this.V), values);
		}
		else if (type == PlcTypeCode.LInt)
		{
			var values = SequenceHelper.Q<long>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<long>(this.Q), values);
		}
		else if (type == PlcTypeCode.Real)
		{
			var values = SequenceHelper.Q<float>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<float>(this.V), values);
		}
		else if (type == PlcTypeCode.LReal)
		{
			var values = SequenceHelper.Q<double>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<double>(this.x), values);
		}
		else if (type == PlcTypeCode.Word)
		{
			var values = SequenceHelper.Q<ushort>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<ushort>(this.V), values);
		}
		else if (type == PlcTypeCode.DWord)
		{
			var values = SequenceHelper.Q<uint>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<uint>(this.V), values);
		}
		else if (type == PlcTypeCode.LWord)
		{
			var values = SequenceHelper.Q<ulong>((IEnumerable)value).ToArray();
			this.WriteValues(new WriteBytesHandler<ulong>(this.Q), values);
		}
		// Stores the value in the base class after the device write; if a handler throws, this
		// line is not reached.
		base.SetValue(value);
	}

	/// <summary>
	/// Writes a single value to the device data space by using the specified handler.
	/// </summary>
	/// <typeparam name="T2">The .NET Framework data type that represents the raw format of the value.</typeparam>
	private void WriteValue<T2>(WriteBytesHandler<T2> handler, T2 value)
		=> this.WriteValues(handler, new[] { value });

	/// <summary>
	/// Writes an array of values to the device data space by using the specified handler.
	/// </summary>
	/// <typeparam name="T2">The .NET Framework data type that represents the raw format of the values in the array.</typeparam>
	private void WriteValues<T2>(WriteBytesHandler<T2> handler, T2[] values)
	{
		var address = this.GetPlcType().Address;
		var data = values;
		// The element count sent to the device is the length of the supplied array. An operand
		// number of -1 is sent as 0, so an address without an operand number still yields a
		// non-negative handler argument.
		handler(DataTypeNames.ToChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, data.Length, data);
	}

	/// <summary>
	/// Writes a single bit value to the device data space by using the specified handler.
	/// </summary>
	/// <typeparam name="T2">The .NET Framework data type that represents the raw format of the value.</typeparam>
	private void WriteBit<T2>(WriteBitsHandler<T2> handler, T2 value)
		=> this.WriteBits(handler, new[] { value });

	/// <summary>
	/// Writes an array of bit values to the device data space by using the specified handler.
	/// </summary>
	/// <typeparam name="T2">The .NET Framework data type that represents the raw format of the values in the array.</typeparam>
	private void WriteBits<T2>(WriteBitsHandler<T2> handler, T2[] values)
	{
		var address = this.GetPlcType().Address;
		var data = values;
		// Same argument order as WriteValues, with the bit number inserted after the byte number
		// so a run of bits can start inside a byte.
		handler(DataTypeNames.ToChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, address.BitNumber, data.Length, data);
	}

	/// <summary>
	/// Reads an array of values from the device data space by using the specified handler.
	/// </summary>
	/// <typeparam name="T2">The .NET Framework data type that represents the raw format of the values in the array.</typeparam>
	private void ReadValues<T2>(ReadBytesHandler<T2> handler)
	{
		var address = this.GetPlcType().Address;
		// The buffer length comes from GetSize, so the number of elements read is fixed by the
		// type information, not by any earlier value.
		var data = new T2[this.GetSize()];
		handler(DataTypeNames.ToChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, data.Length, data);
		// The raw buffer is reinterpreted as T0[] through object; this cast succeeds only when T2
		// and T0 are the same element type at run time.
		this.currentValues = (T0[])(object)data;
	}

	/// <summary>
	/// Reads an array of bit values from the device data space by using the specified handler.
	/// </summary>
	/// <typeparam name="T2">The .NET Framework data type that represents the raw format of the values in the array.</typeparam>
	private void ReadBits<T2>(ReadBitsHandler<T2> handler)
	{
		var address = this.GetPlcType().Address;
		var data = new T2[this.GetSize()];
		// The bit number tells the handler where inside the first byte the run of bits begins; the
		// count is again taken from GetSize.
		handler(DataTypeNames.ToChar(address.OperandType), address.OperandNumber == -1 ? 0 : address.OperandNumber, address.ByteNumber, address.BitNumber, data.Length, data);
		this.currentValues = (T0[])(object)data;
	}

	/// <summary>Represents a method that reads values from the device data space.</summary>
	/// <typeparam name="T2">The raw format of the values.</typeparam>
	private delegate int ReadBytesHandler<T2>(char operandType, int operandNumber, int byteNumber, int count, T2[] values);

	/// <summary>Represents a method that reads bit values from the device data space.</summary>
	/// <typeparam name="T2">The raw format of the values.</typeparam>
	private delegate int ReadBitsHandler<T2>(char operandType, int operandNumber, int byteNumber, int bitNumber, int count, T2[] values);

	/// <summary>Represents a method that writes bit values to the device data space.</summary>
	/// <typeparam name="T2">The raw format of the values.</typeparam>
	private delegate int WriteBitsHandler<T2>(char operandType, int operandNumber, int byteNumber, int bitNumber, int count, T2[] values);

	/// <summary>Represents a method that writes values to the device data space.</summary>
	/// <typeparam name="T2">The raw format of the values.</typeparam>
	private delegate int WriteBytesHandler<T2>(char operandType, int operandNumber, int byteNumber, int count, T2[] values);
}
