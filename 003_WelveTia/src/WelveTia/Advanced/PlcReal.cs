namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a 32-bit floating point number (REAL) on the PLC.
    /// </summary>
    public class PlcReal : PlcValue<float>
    {
        public PlcReal(PlcIdentity identity) : this(PlcRealType.Of(identity))
        {
        }

        public PlcReal(PlcRealType type) : base(type)
        {
        }

        public PlcReal(PlcRealType type, PlcName name, float value) : base(type, name, value)
        {
        }

        protected override float GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (float) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcReal(PlcRealType.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, float value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
