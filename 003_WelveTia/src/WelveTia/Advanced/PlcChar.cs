namespace WelveTia.Advanced
{
    /// <summary>
    /// Value of a character (CHAR) on the PLC.
    /// </summary>
    public class PlcChar : PlcValue<char>
    {
        public PlcChar(PlcIdentity identity) : this(PlcCharType.Of(identity))
        {
        }

        public PlcChar(PlcCharType type) : base(type)
        {
        }

        public PlcChar(PlcCharType type, PlcName name, char value) : base(type, name, value)
        {
        }

        protected override char GetValueCore(PlcDeviceConnection connection)
        {
            this.Value = (char) connection.ReadValue(this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcChar(PlcCharType.Of(address), this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, char value)
        {
            connection.WriteValue(this.Type, value);
            this.Value = value;
        }
    }
}
