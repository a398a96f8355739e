/*
 * Adapts a device array of double-precision reals. The constructors fix its type from a target and
 * a length or a value count. The overrides split it into named elements, move it to and from a
 * connection, and copy it to another address. Reads and writes copy into Value only the items both
 * arrays hold.
 */
using System;
using PlcAccess;

namespace PlcAccess
{
	sealed class LRealArray : PlcArray<double, LRealValue>
	{
		/// <summary>
		/// Passes an empty value array, so only the type carries the length.
		/// </summary>
		public LRealArray(WelveTia.Advanced.PlcLRealArrayType type)
			: base(type, Array.Empty<double>())
		{
		}
		public LRealArray(PlcTarget target, int length)
			: this(WelveTia.Advanced.PlcLRealArrayType.Of(target, length))
		{
		}
		public LRealArray(PlcTarget target, params double[] values)
			: this(WelveTia.Advanced.PlcLRealArrayType.Of(target, values.Length), values)
		{
		}
		public LRealArray(WelveTia.Advanced.PlcLRealArrayType type, params double[] values)
			: base(type, values)
		{
		}
		public LRealArray(PlcTarget target, PlcIdentifier name, int length)
			: base(WelveTia.Advanced.PlcLRealArrayType.Of(target, length), name, Array.Empty<double>())
		{
		}
		public LRealArray(PlcTarget target, PlcIdentifier name, params double[] values)
			: base(WelveTia.Advanced.PlcLRealArrayType.Of(target, values.Length), name, values)
		{
		}
		public LRealArray(WelveTia.Advanced.PlcLRealArrayType type, PlcIdentifier name, params double[] values)
			: base(type, name, values)
		{
		}

		protected override LRealValue CreateElement(int index)
		{
			WelveTia.Advanced.PlcLRealType elementType = (WelveTia.Advanced.PlcLRealType)Type.GetElementType(index);
			// Element names come from a resource format filled with the array's name and the
			// index.
			string elementName = string.Format(StringResources.GetString(-1445216959), Name, index);
			return new LRealValue(elementType, (PlcIdentifier)elementName, this[index]);
		}
		protected override double[] ReadFromDevice(WelveTia.Advanced.PlcDeviceConnection connection)
		{
			double[] values = connection.ReadLReal((WelveTia.Advanced.PlcLRealArrayType)Type);
			double[] current = Value;

			// Copies the shorter length: if 5 values are read into a 3-item array, only the first
			// 3 are kept.
			Array.Copy(values, current, Math.Min(values.Length, current.Length));
			return Value;
		}
		protected override IPlcValue CreateRelocated(WelveTia.Advanced.PlcAddress address)
		{
			// The copy keeps the name and length but starts without values, because this
			// constructor passes an empty array.
			return new LRealArray((PlcTarget)address, Name, GetLength());
		}
		protected override void WriteToDevice(WelveTia.Advanced.PlcDeviceConnection connection, double[] values)
		{
			connection.WriteLReal((WelveTia.Advanced.PlcLRealArrayType)Type, values);
			double[] current = Value;

			Array.Copy(values, current, Math.Min(values.Length, current.Length));
		}
	}
}
