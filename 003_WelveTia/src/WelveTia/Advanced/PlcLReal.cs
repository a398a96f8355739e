namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a 64-bit floating point number (LREAL) on the PLC.
    /// </summary>
    public class PlcLReal : PlcValue<double>
    {
        public PlcLReal(PlcIdentity identity) : this(PlcLRealType.Of(identity))
        {
        }

        public PlcLReal(PlcLRealType type) : base(type)
        {
        }

        public PlcLReal(PlcLRealType type, PlcName name, double value) : base(type, name, value)
        {
        }

        protected override double GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (double) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcLReal(PlcLRealType.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, double value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
