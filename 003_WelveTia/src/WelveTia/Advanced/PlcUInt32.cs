namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a 32-bit double word (DWORD) on the PLC.
    /// </summary>
    public class PlcUInt32 : PlcValue<uint>
    {
        public PlcUInt32(PlcIdentity identity) : this(PlcUInt32Type.Of(identity))
        {
        }

        public PlcUInt32(PlcUInt32Type type) : base(type)
        {
        }

        public PlcUInt32(PlcUInt32Type type, PlcName name, uint value) : base(type, name, value)
        {
        }

        protected override uint GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (uint) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcUInt32(PlcUInt32Type.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, uint value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
