namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a 16-bit integer (INT) on the PLC.
    /// </summary>
    public class PlcInt16 : PlcValue<short>
    {
        public PlcInt16(PlcIdentity identity) : this(PlcInt16Type.Of(identity))
        {
        }

        public PlcInt16(PlcInt16Type type) : base(type)
        {
        }

        public PlcInt16(PlcInt16Type type, PlcName name, short value) : base(type, name, value)
        {
        }

        protected override short GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (short) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcInt16(PlcInt16Type.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, short value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
