namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a 64-bit integer (LINT) on the PLC.
    /// </summary>
    public class PlcInt64 : PlcValue<long>
    {
        public PlcInt64(PlcIdentity identity) : this(PlcInt64Type.Of(identity))
        {
        }

        public PlcInt64(PlcInt64Type type) : base(type)
        {
        }

        public PlcInt64(PlcInt64Type type, PlcName name, long value) : base(type, name, value)
        {
        }

        protected override long GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (long) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcInt64(PlcInt64Type.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, long value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
