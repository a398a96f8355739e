namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a 64-bit long word (LWORD) on the PLC.
    /// </summary>
    public class PlcUInt64 : PlcValue<ulong>
    {
        public PlcUInt64(PlcIdentity identity) : this(PlcUInt64Type.Of(identity))
        {
        }

        public PlcUInt64(PlcUInt64Type type) : base(type)
        {
        }

        public PlcUInt64(PlcUInt64Type type, PlcName name, ulong value) : base(type, name, value)
        {
        }

        protected override ulong GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (ulong) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcUInt64(PlcUInt64Type.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, ulong value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
