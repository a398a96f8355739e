/*
 * A variable holding an array of unsigned 64-bit values on the device. Constructors either take a
 * ready-made array type or build one from a target plus a length or value count, with an optional
 * name; the length-only forms start from an empty array. Reads and writes go through the
 * connection and then copy the transferred values into the array returned by Value.
 */
using System;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class UInt64ArrayValue : PlcArray<ulong, PlcUInt64Entity>
	{
		public UInt64ArrayValue(PlcUInt64ArrayType type)
			: base(type, Array.Empty<ulong>())
		{
		}

		public UInt64ArrayValue(PlcTarget target, int length)
			: this(PlcUInt64ArrayType.Of(target, length))
		{
		}

		public UInt64ArrayValue(PlcTarget target, params ulong[] values)
			: this(PlcUInt64ArrayType.Of(target, values.Length), values)
		{
		}

		public UInt64ArrayValue(PlcUInt64ArrayType type, params ulong[] values)
			: base(type, values)
		{
		}

		public UInt64ArrayValue(PlcTarget target, PlcIdentifier name, int length)
			: base(PlcUInt64ArrayType.Of(target, length), name, Array.Empty<ulong>())
		{
		}

		public UInt64ArrayValue(PlcTarget target, PlcIdentifier name, params ulong[] values)
			: base(PlcUInt64ArrayType.Of(target, values.Length), name, values)
		{
		}

		public UInt64ArrayValue(PlcUInt64ArrayType type, PlcIdentifier name, params ulong[] values)
			: base(type, name, values)
		{
		}

		protected override PlcUInt64Entity CreateElement(int index)
		{
			PlcUInt64Type elementType = (PlcUInt64Type)Type.GetElementType(index);
			// Each element gets its own name, built from the array's name and the index, and
			// starts with the value currently held at that index.
			string name = string.Format(StringResources.GetString(-1445216959), Name, index);
			return new PlcUInt64Entity(elementType, (PlcIdentifier)name, this[index]);
		}

		protected override ulong[] ReadFromDevice(PlcDeviceConnection connection)
		{
			ulong[] readValues = connection.ReadUInt64((PlcUInt64ArrayType)Type);
			ulong[] currentValues = Value;
			// Only the shorter length is copied: if the device returns 3 values while Value holds
			// 5, the first 3 are replaced and the last 2 keep their old contents.
			Array.Copy(readValues, currentValues, Math.Min(readValues.Length, currentValues.Length));
			return Value;
		}

		protected override IPlcValue CreateRelocated(PlcAddress address)
		{
			// The relocated copy keeps the name and length but not the values, because the
			// length-only constructor starts empty.
			return new UInt64ArrayValue(address, Name, GetLength());
		}

		protected override void WriteToDevice(PlcDeviceConnection connection, ulong[] values)
		{
			connection.WriteUInt64((PlcUInt64ArrayType)Type, values);
			ulong[] currentValues = Value;
			Array.Copy(values, currentValues, Math.Min(values.Length, currentValues.Length));
		}
	}
}
