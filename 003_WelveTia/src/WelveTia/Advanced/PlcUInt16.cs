namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a 16-bit word (WORD) on the PLC.
    /// </summary>
    public class PlcUInt16 : PlcValue<ushort>
    {
        public PlcUInt16(PlcIdentity identity) : this(PlcUInt16Type.Of(identity))
        {
        }

        public PlcUInt16(PlcUInt16Type type) : base(type)
        {
        }

        public PlcUInt16(PlcUInt16Type type, PlcName name, ushort value) : base(type, name, value)
        {
        }

        protected override ushort GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (ushort) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcUInt16(PlcUInt16Type.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, ushort value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
