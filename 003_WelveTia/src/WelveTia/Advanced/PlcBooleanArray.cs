using System;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Array of booleans on the PLC.
    /// </summary>
    public class PlcBooleanArray : PlcArray<bool, PlcBoolean>
    {
        public PlcBooleanArray(PlcIdentity identity, int length) : this(PlcBooleanArrayType.Of(identity, length))
        {
        }

        public PlcBooleanArray(PlcBooleanArrayType type) : base(type, new bool[0])
        {
        }

        public PlcBooleanArray(PlcBooleanArrayType type, PlcName name, params bool[] values) : base(type, name, values)
        {
        }

        protected override PlcBoolean GetElementCore(int index)
        {
            return new PlcBoolean((PlcBooleanType) this.Type.GetElementType(index), (PlcName) string.Format("{0}[{1}]", this.Name, index), this[index]);
        }

        protected override bool[] GetValueCore(PlcDeviceConnection connection)
        {
            bool[] values = (bool[]) connection.ReadValue(this.Type);
            Array.Copy(values, this.Value, Math.Min(values.Length, this.Value.Length));
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcBooleanArray(PlcBooleanArrayType.Of(address, this.Length), this.Name);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, bool[] value)
        {
            connection.WriteValue(this.Type, value);
            Array.Copy(value, this.Value, Math.Min(value.Length, this.Value.Length));
        }
    }
}
