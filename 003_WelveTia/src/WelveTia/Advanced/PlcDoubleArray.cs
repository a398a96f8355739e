using System;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Array of IEEE 754 doubles on the PLC.
    /// </summary>
    public class PlcDoubleArray : PlcArray<double, PlcDouble>
    {
        public PlcDoubleArray(PlcIdentity identity, int length) : this(PlcDoubleArrayType.Of(identity, length))
        {
        }

        public PlcDoubleArray(PlcDoubleArrayType type) : base(type, new double[0])
        {
        }

        public PlcDoubleArray(PlcDoubleArrayType type, PlcName name, params double[] values) : base(type, name, values)
        {
        }

        protected override PlcDouble GetElementCore(int index)
        {
            return new PlcDouble((PlcDoubleType) this.Type.GetElementType(index), (PlcName) string.Format("{0}[{1}]", this.Name, index), this[index]);
        }

        protected override double[] GetValueCore(PlcDeviceConnection connection)
        {
            double[] values = (double[]) connection.ReadValue(this.Type);
            Array.Copy(values, this.Value, Math.Min(values.Length, this.Value.Length));
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            return new PlcDoubleArray(PlcDoubleArrayType.Of(address, this.Length), this.Name);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, double[] value)
        {
            connection.WriteValue(this.Type, value);
            Array.Copy(value, this.Value, Math.Min(value.Length, this.Value.Length));
        }
    }
}
