/*
 * Wraps a fixed-length Boolean array on a controller and keeps a cached copy. Device reads copy
 * into that cache and device writes copy out of it, and element tags snapshot single entries of
 * the cache on demand.
 */
using System;
using System.Linq;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class PlcBooleanArray : PlcArray<bool, PlcBooleanTag>
	{
		/// <summary>
		/// With no values given, the base sizes a false-filled array to the type's length.
		/// </summary>
		public PlcBooleanArray(PlcBooleanArrayType type) : base((PlcArrayType) type, Array.Empty<bool>()) { }

		public PlcBooleanArray(PlcTarget address, int length) : this(PlcBooleanArrayType.Of(address, length)) { }

		/// <summary>
		/// The array's length comes from the number of values, so passing three Booleans addresses
		/// three elements.
		/// </summary>
		public PlcBooleanArray(PlcTarget address, params bool[] values) : this(PlcBooleanArrayType.Of(address, values.Length), values) { }

		public PlcBooleanArray(PlcBooleanArrayType type, params bool[] values) : base((PlcArrayType) type, values) { }

		public PlcBooleanArray(PlcTarget address, PlcIdentifier name, int length) : base((PlcArrayType) PlcBooleanArrayType.Of(address, length), name, Array.Empty<bool>()) { }

		public PlcBooleanArray(PlcTarget address, PlcIdentifier name, params bool[] values) : base((PlcArrayType) PlcBooleanArrayType.Of(address, values.Length), name, values) { }

		public PlcBooleanArray(PlcBooleanArrayType type, PlcIdentifier name, params bool[] values) : base((PlcArrayType) type, name, values) { }

		protected override PlcBooleanTag CreateElement(int index)
		{
			var elementType = (PlcBooleanType) Type.GetElementType(index);
			var elementName = (PlcIdentifier) $"{Name}[{index}]";
			// The new tag gets this element's address type and the current cached value. It is
			// rebuilt on each call rather than shared.
			return new PlcBooleanTag(elementType, elementName, this[index]);
		}

		protected override bool[] ReadFromDevice(PlcDeviceConnection connection)
		{
			var values = connection.ReadBoolean((PlcBooleanArrayType) Type);
			var self = Value;
			// The cached array instance is kept. Only min(device, cached) entries are overwritten,
			// so a shorter result leaves the trailing flags as they were.
			Array.Copy(values, self, Math.Min(values.Length, self.Length));
			return Value;
		}

		protected override IPlcValue CreateRelocated(PlcAddress address)
		{
			// The relocated copy has the same name and length at the new address, with every
			// element false.
			return new PlcBooleanArray((PlcTarget) address, Name, GetLength());
		}

		protected override void WriteToDevice(PlcDeviceConnection connection, bool[] value)
		{
			connection.WriteBoolean((PlcBooleanArrayType) Type, value);
			var self = Value;
			// The device write comes first, so the cache mirrors only values the connection
			// accepted without throwing.
			Array.Copy(value, self, Math.Min(value.Length, self.Length));
		}
	}
}
