namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a byte (BYTE) on the PLC.
    /// </summary>
    public class PlcByte : PlcValue<byte>
    {
        public PlcByte(PlcIdentity identity) : this(PlcByteType.Of(identity))
        {
        }

        public PlcByte(PlcByteType type) : base(type)
        {
        }

        public PlcByte(PlcByteType type, PlcName name, byte value) : base(type, name, value)
        {
        }

        protected override byte GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (byte) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcByte(PlcByteType.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, byte value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
