/*
 * Holds an array of 16-bit integers bound to a PLC identity, name and array type, and moves it to
 * and from a device connection. Constructors either build the array type from an identity plus a
 * length or plus the count of the given values, or accept a ready type. Reads and writes treat the
 * local Value array as the kept copy: device data is copied into it and written data is copied
 * over it, without replacing the array instance.
 */
using WelveTia.Advanced;
using System;
namespace WelveTia.Advanced
{
    public class PlcInt16Array : PlcArray<short, PlcInt16>
    {
        /// <summary>
        /// An empty values array is passed, so sizing is left to the base class and the type's
        /// length.
        /// </summary>
        public PlcInt16Array(PlcInt16ArrayType type) : base(type, global::System.Array.Empty<short>())
        {
        }
        public PlcInt16Array(PlcIdentity identity, int length) : this(PlcInt16ArrayType.Of(identity, length))
        {
        }
        public PlcInt16Array(PlcIdentity identity, params short[] values) : this(PlcInt16ArrayType.Of(identity, values.Length), values)
        {
        }
        public PlcInt16Array(PlcInt16ArrayType type, params short[] values) : base(type, values)
        {
        }
        public PlcInt16Array(PlcIdentity identity, PlcName name, int length) : base(PlcInt16ArrayType.Of(identity, length), name, global::System.Array.Empty<short>())
        {
        }
        public PlcInt16Array(PlcIdentity identity, PlcName name, params short[] values) : base(PlcInt16ArrayType.Of(identity, values.Length), name, values)
        {
        }
        public PlcInt16Array(PlcInt16ArrayType type, PlcName name, params short[] values) : base(type, name, values)
        {
        }
        protected override PlcInt16 GetElementCore(int index)
        {
            PlcInt16Type plcInt16Type = (PlcInt16Type) this.Type.GetElementType(index);
            // Each element's name comes from a format string applied to the array name and the
            // index, so elements get distinct names.
            string text = string.Format(StringResolver.GetString(1596911718), this.Name, index);
            return new PlcInt16(plcInt16Type, (PlcName) text, this[index]);
        }
        protected override short[] GetValueCore(PlcDeviceConnection connection)
        {
            short[] array = connection.ReadInt16((PlcInt16ArrayType) this.Type);
            short[] value = this.Value;
            // Only the overlap is copied. If Value has 4 items and the read returns 3, elements 0
            // to 2 are refreshed and element 3 keeps its old value; extra read items are dropped.
            Array.Copy(array, value, Math.Min(array.Length, value.Length));
            return this.Value;
        }
        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            // The new array keeps the name and length but receives no values, so the current
            // contents are not carried to the new address.
            return new PlcInt16Array(address, this.Name, this.Length);
        }
        protected override void SetValueCore(PlcDeviceConnection connection, short[] value)
        {
            // The device write runs first, so if it throws, the local copy stays as it was.
            connection.WriteInt16((PlcInt16ArrayType) this.Type, value);
            short[] value2 = this.Value;
            Array.Copy(value, value2, Math.Min(value.Length, value2.Length));
        }
    }
}
