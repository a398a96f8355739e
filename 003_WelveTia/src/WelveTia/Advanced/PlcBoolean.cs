namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a boolean (BOOL) on the PLC.
    /// </summary>
    public class PlcBoolean : PlcValue<bool>
    {
        public PlcBoolean(PlcIdentity identity) : this(PlcBooleanType.Of(identity))
        {
        }

        public PlcBoolean(PlcBooleanType type) : base(type)
        {
        }

        public PlcBoolean(PlcBooleanType type, PlcName name, bool value) : base(type, name, value)
        {
        }

        protected override bool GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (bool) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcBoolean(PlcBooleanType.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, bool value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
