using System;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Array of 64-bit floating point numbers (LREAL) on the PLC.
    /// </summary>
    public class PlcLRealArray : PlcArray<double, PlcLReal>
    {
        public PlcLRealArray(PlcIdentity identity, int length) : this(PlcLRealArrayType.Of(identity, length))
        {
        }

        public PlcLRealArray(PlcLRealArrayType type) : base(type, new double[0])
        {
        }

        public PlcLRealArray(PlcLRealArrayType type, PlcName name, params double[] values) : base(type, name, values)
        {
        }

        protected override PlcLReal GetElementCore(int index)
        {
            return new PlcLReal((PlcLRealType) this.Type.GetElementType(index), (PlcName) string.Format("{0}[{1}]", this.Name, index), this[index]);
        }

        protected override double[] GetValueCore(PlcDeviceConnection connection)
        {
            double[] values = (double[]) connection.ReadValue(this.Type);
            Array.Copy(values, this.Value, Math.Min(values.Length, this.Value.Length));
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcLRealArray(PlcLRealArrayType.Of(address, this.Length), this.Name);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, double[] value)
        {
            connection.WriteValue(this.Type, value);
            Array.Copy(value, this.Value, Math.Min(value.Length, this.Value.Length));
        }
    }
}
