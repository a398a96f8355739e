/*
 * Holds an array of 64-bit integers tied to a PLC identity, name and LInt array type, and reads or
 * writes it through a device connection. Constructors derive the array type from an identity plus
 * a length or plus the number of values given, or accept a ready type. The local Value array stays
 * the same instance throughout; reads and writes copy into it.
 */
using WelveTia.Advanced;
using System;
namespace WelveTia.Advanced
{
    public class PlcInt64Array : PlcArray<long, PlcInt64>
    {
        /// <summary>
        /// An empty values array is passed, leaving the size to the array type's length in the base
        /// class.
        /// </summary>
        public PlcInt64Array(PlcInt64ArrayType type) : base(type, global::System.Array.Empty<long>())
        {
        }
        public PlcInt64Array(PlcIdentity identity, int length) : this(PlcInt64ArrayType.Of(identity, length))
        {
        }
        public PlcInt64Array(PlcIdentity identity, params long[] values) : this(PlcInt64ArrayType.Of(identity, values.Length), values)
        {
        }
        public PlcInt64Array(PlcInt64ArrayType type, params long[] values) : base(type, values)
        {
        }
        public PlcInt64Array(PlcIdentity identity, PlcName name, int length) : base(PlcInt64ArrayType.Of(identity, length), name, global::System.Array.Empty<long>())
        {
        }
        public PlcInt64Array(PlcIdentity identity, PlcName name, params long[] values) : base(PlcInt64ArrayType.Of(identity, values.Length), name, values)
        {
        }
        public PlcInt64Array(PlcInt64ArrayType type, PlcName name, params long[] values) : base(type, name, values)
        {
        }
        protected override PlcInt64 GetElementCore(int index)
        {
            PlcInt64Type plcInt64Type = (PlcInt64Type) this.Type.GetElementType(index);
            // Element names are formatted from the array name and the index, giving each element
            // its own name.
            string text = string.Format(StringResolver.GetString(1596911718), this.Name, index);
            return new PlcInt64(plcInt64Type, (PlcName) text, this[index]);
        }
        protected override long[] GetValueCore(PlcDeviceConnection connection)
        {
            long[] array = connection.ReadInt64((PlcInt64ArrayType) this.Type);
            long[] value = this.Value;
            // Copies only the common length. With a Value of 2 and a read of 2 items, both are
            // replaced; a shorter read leaves the remaining elements as they were.
            Array.Copy(array, value, Math.Min(array.Length, value.Length));
            return this.Value;
        }
        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            // The relocated array keeps the name and length but not the values.
            return new PlcInt64Array((PlcIdentity) address, this.Name, this.Length);
        }
        protected override void SetValueCore(PlcDeviceConnection connection, long[] value)
        {
            // The write to the device comes first, so the local array changes only after it
            // succeeds.
            connection.WriteInt64((PlcInt64ArrayType) this.Type, value);
            long[] value2 = this.Value;
            Array.Copy(value, value2, Math.Min(value.Length, value2.Length));
        }
    }
}
