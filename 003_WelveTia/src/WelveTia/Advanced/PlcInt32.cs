namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a 32-bit integer (DINT) on the PLC.
    /// </summary>
    public class PlcInt32 : PlcValue<int>
    {
        public PlcInt32(PlcIdentity identity) : this(PlcInt32Type.Of(identity))
        {
        }

        public PlcInt32(PlcInt32Type type) : base(type)
        {
        }

        public PlcInt32(PlcInt32Type type, PlcName name, int value) : base(type, name, value)
        {
        }

        protected override int GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (int) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcInt32(PlcInt32Type.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, int value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
