/*
 * Wraps a fixed-length array of 64-bit integers on a controller and keeps a cached copy that
 * device reads and writes refresh in place. Constructors take a ready array type or build one from
 * an address plus a length or a value count, and element tags are made on demand from the cached
 * values.
 */
using System;
using System.Linq;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class PlcInt64Array : PlcArray<long, PlcInt64Tag>
	{
		public PlcInt64Array(PlcInt64ArrayType type) : base((PlcArrayType) type, Array.Empty<long>()) { }

		public PlcInt64Array(PlcTarget address, int length) : this(PlcInt64ArrayType.Of(address, length)) { }

		public PlcInt64Array(PlcTarget address, params long[] values) : this(PlcInt64ArrayType.Of(address, values.Length), values) { }

		public PlcInt64Array(PlcInt64ArrayType type, params long[] values) : base((PlcArrayType) type, values) { }

		public PlcInt64Array(PlcTarget address, PlcIdentifier name, int length) : base((PlcArrayType) PlcInt64ArrayType.Of(address, length), name, Array.Empty<long>()) { }

		public PlcInt64Array(PlcTarget address, PlcIdentifier name, params long[] values) : base((PlcArrayType) PlcInt64ArrayType.Of(address, values.Length), name, values) { }

		public PlcInt64Array(PlcInt64ArrayType type, PlcIdentifier name, params long[] values) : base((PlcArrayType) type, name, values) { }

		/// <summary>
		/// Every call makes a new tag named "&lt;Name&gt;[index]" that holds a copy of the cached
		/// value, so it does not follow later reads of the array.
		/// </summary>
		protected override PlcInt64Tag CreateElement(int index)
		{
			var elementType = (PlcInt64Type) Type.GetElementType(index);
			var elementName = (PlcIdentifier) $"{Name}[{index}]";
			return new PlcInt64Tag(elementType, elementName, this[index]);
		}

		protected override long[] ReadFromDevice(PlcDeviceConnection connection)
		{
			// Values are copied into the existing cached array up to the shorter length. With 4
			// cached and 3 returned, index 3 keeps its old value.
			var values = connection.ReadInt64((PlcInt64ArrayType) Type);
			var self = Value;
			Array.Copy(values, self, Math.Min(values.Length, self.Length));
			return Value;
		}

		protected override IPlcValue CreateRelocated(PlcAddress address)
		{
			// The moved array keeps its name and length but starts zeroed, because the length
			// constructor passes no values.
			return new PlcInt64Array((PlcTarget) address, Name, GetLength());
		}

		protected override void WriteToDevice(PlcDeviceConnection connection, long[] value)
		{
			// The cache is updated only after WriteInt64 returns, so a throwing write leaves it
			// unchanged.
			connection.WriteInt64((PlcInt64ArrayType) Type, value);
			var self = Value;
			Array.Copy(value, self, Math.Min(value.Length, self.Length));
		}
	}
}
