using System;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Array of characters on the PLC.
    /// </summary>
    public class PlcCharArray : PlcArray<char, PlcChar>
    {
        public PlcCharArray(PlcIdentity identity, int length) : this(PlcCharArrayType.Of(identity, length))
        {
        }

        public PlcCharArray(PlcCharArrayType type) : base(type, new char[0])
        {
        }

        public PlcCharArray(PlcCharArrayType type, PlcName name, params char[] values) : base(type, name, values)
        {
        }

        protected override PlcChar GetElementCore(int index)
        {
            return new PlcChar((PlcCharType) this.Type.GetElementType(index), (PlcName) string.Format("{0}[{1}]", this.Name, index), this[index]);
        }

        protected override char[] GetValueCore(PlcDeviceConnection connection)
        {
            char[] values = (char[]) connection.ReadValue(this.Type);
            Array.Copy(values, this.Value, Math.Min(values.Length, this.Value.Length));
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcCharArray(PlcCharArrayType.Of(address, this.Length), this.Name);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, char[] value)
        {
            connection.WriteValue(this.Type, value);
            Array.Copy(value, this.Value, Math.Min(value.Length, this.Value.Length));
        }
    }
}
