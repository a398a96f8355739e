/*
 * Holds an array of 32-bit integers tied to a PLC identity, name and DInt array type, and
 * exchanges it with a device connection. Constructors derive the array type from an identity plus
 * a length or plus the number of values given, or accept a ready type. Reading and writing keep
 * the existing Value array and copy data into it, so the array instance never changes.
 */
using WelveTia.Advanced;
using System;
namespace WelveTia.Advanced
{
    public class PlcInt32Array : PlcArray<int, PlcInt32>
    {
        /// <summary>
        /// An empty values array is passed; the array type's length governs the size in the base
        /// class.
        /// </summary>
        public PlcInt32Array(PlcInt32ArrayType type) : base(type, global::System.Array.Empty<int>())
        {
        }
        public PlcInt32Array(PlcIdentity identity, int length) : this(PlcInt32ArrayType.Of(identity, length))
        {
        }
        public PlcInt32Array(PlcIdentity identity, params int[] values) : this(PlcInt32ArrayType.Of(identity, values.Length), values)
        {
        }
        public PlcInt32Array(PlcInt32ArrayType type, params int[] values) : base(type, values)
        {
        }
        public PlcInt32Array(PlcIdentity identity, PlcName name, int length) : base(PlcInt32ArrayType.Of(identity, length), name, global::System.Array.Empty<int>())
        {
        }
        public PlcInt32Array(PlcIdentity identity, PlcName name, params int[] values) : base(PlcInt32ArrayType.Of(identity, values.Length), name, values)
        {
        }
        public PlcInt32Array(PlcInt32ArrayType type, PlcName name, params int[] values) : base(type, name, values)
        {
        }
        protected override PlcInt32 GetElementCore(int index)
        {
            PlcInt32Type plcInt32Type = (PlcInt32Type) this.Type.GetElementType(index);
            // Element names are formatted from the array name and the index.
            string text = string.Format(StringResolver.GetString(1596911718), this.Name, index);
            return new PlcInt32(plcInt32Type, (PlcName) text, this[index]);
        }
        protected override int[] GetValueCore(PlcDeviceConnection connection)
        {
            int[] array = connection.ReadInt32((PlcInt32ArrayType) this.Type);
            int[] value = this.Value;
            // Copies only as many items as both arrays hold. For a Value of 5 and a read of 8
            // items, elements 0 to 4 are updated and the last 3 read items are ignored.
            Array.Copy(array, value, Math.Min(array.Length, value.Length));
            return this.Value;
        }
        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            // Relocation keeps the name and length but passes no values, so the current contents
            // stay behind.
            return new PlcInt32Array((PlcIdentity) address, this.Name, this.Length);
        }
        protected override void SetValueCore(PlcDeviceConnection connection, int[] value)
        {
            // The device write happens before the local update, so a failed write leaves Value
            // untouched.
            connection.WriteInt32((PlcInt32ArrayType) this.Type, value);
            int[] value2 = this.Value;
            Array.Copy(value, value2, Math.Min(value.Length, value2.Length));
        }
    }
}
