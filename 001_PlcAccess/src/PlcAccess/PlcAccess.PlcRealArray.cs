/*
 * Holds an array of single-precision values bound to a controller location and creates one
 * variable per element. It reads or writes the whole array through a device connection and keeps
 * its own values in step.
 */
using WelveTia.Advanced;
using System;

namespace PlcAccess
{
    internal sealed class PlcRealArray : PlcArray<float, PlcRealVariable>
    {
        public PlcRealArray(PlcRealArrayType type) : base(type, Array.Empty<float>())
        {
        }

        public PlcRealArray(PlcTarget target, int length) : this(PlcRealArrayType.Of(target, length))
        {
        }

        /// <summary>
        /// values must not be null, since its Length sizes the type before the base constructor
        /// runs.
        /// </summary>
        public PlcRealArray(PlcTarget target, params float[] values) : this(PlcRealArrayType.Of(target, values.Length), values)
        {
        }

        public PlcRealArray(PlcRealArrayType type, params float[] values) : base(type, values)
        {
        }

        public PlcRealArray(PlcTarget target, PlcIdentifier name, int length) : base(PlcRealArrayType.Of(target, length), name, Array.Empty<float>())
        {
        }

        public PlcRealArray(PlcTarget target, PlcIdentifier name, params float[] values) : base(PlcRealArrayType.Of(target, values.Length), name, values)
        {
        }

        public PlcRealArray(PlcRealArrayType type, PlcIdentifier name, params float[] values) : base(type, name, values)
        {
        }

        protected override PlcRealVariable CreateElement(int index)
        {
            PlcRealType elementType = (PlcRealType)Type.GetElementType(index);
            // Each element name comes from a format string filled with the array name and the
            // index.
            string elementName = string.Format(StringResources.GetString(-1445216959), Name, index);
            return new PlcRealVariable(elementType, (PlcIdentifier)elementName, this[index]);
        }

        protected override float[] ReadFromDevice(PlcDeviceConnection connection)
        {
            float[] array = connection.ReadReal((PlcRealArrayType)Type);
            float[] value = Value;
            // Only the shorter length is copied. A 3-value read into a 5-element Value overwrites
            // elements 0 to 2 and leaves 3 and 4 as they were. The method returns Value, not the
            // array read.
            Array.Copy(array, value, Math.Min(array.Length, value.Length));
            return Value;
        }

        protected override IPlcValue CreateRelocated(PlcAddress address)
        {
            // The relocated array is built from the name and the length only, so the current
            // values are not carried over.
            return new PlcRealArray((PlcTarget)address, Name, GetLength());
        }

        protected override void WriteToDevice(PlcDeviceConnection connection, float[] values)
        {
            connection.WriteReal((PlcRealArrayType)Type, values);
            float[] value = Value;
            // The copy runs only after WriteReal returns, so a write that throws leaves the stored
            // values unchanged.
            Array.Copy(values, value, Math.Min(values.Length, value.Length));
        }
    }
}
