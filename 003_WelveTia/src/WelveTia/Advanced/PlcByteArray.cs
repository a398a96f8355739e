using System;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Array of bytes on the PLC.
    /// </summary>
    public class PlcByteArray : PlcArray<byte, PlcByte>
    {
        public PlcByteArray(PlcIdentity identity, int length) : this(PlcByteArrayType.Of(identity, length))
        {
        }

        public PlcByteArray(PlcByteArrayType type) : base(type, new byte[0])
        {
        }

        public PlcByteArray(PlcByteArrayType type, PlcName name, params byte[] values) : base(type, name, values)
        {
        }

        protected override PlcByte GetElementCore(int index)
        {
            return new PlcByte((PlcByteType) this.Type.GetElementType(index), (PlcName) string.Format("{0}[{1}]", this.Name, index), this[index]);
        }

        protected override byte[] GetValueCore(PlcDeviceConnection connection)
        {
            byte[] values = (byte[]) connection.ReadValue(this.Type);
            Array.Copy(values, this.Value, Math.Min(values.Length, this.Value.Length));
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcByteArray(PlcByteArrayType.Of(address, this.Length), this.Name);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, byte[] value)
        {
            connection.WriteValue(this.Type, value);
            Array.Copy(value, this.Value, Math.Min(value.Length, this.Value.Length));
        }
    }
}
