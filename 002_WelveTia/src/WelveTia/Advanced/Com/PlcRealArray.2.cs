using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for an array of single-precision reals, bound through IPlcRealArray with
    /// IPlcValueEvents as its event source. The Guid and ProgId must stay fixed for registered
    /// clients.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ComVisible(true)]
    [Guid("6D7A196E-B93F-4F13-9ADC-3B283F8CBAD4")]
    [ProgId("IPS7Adv.PlcRealArray")]
    [SuppressMessage("Design", "CA1040:Avoid empty interfaces", Justification = "<ожидание>")]
    public class PlcRealArray : 
      PlcArray,
      IPlcRealArray
    {
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcArrayAccessor nativeValue;

        /// <summary>
        /// Both public routes, by length or by initial values, end in the private constructor
        /// below.
        /// </summary>
        internal PlcRealArray(string id, int length) : this(new PlcArrayAccessor((Address)id, length))
        {
        }

        internal PlcRealArray(string id, float[] value) : this(new PlcArrayAccessor((Address)id, value))
        {
        }

        [SuppressMessage("Reliability", "CA2000:Избавьтесь от объектов перед потерей области", Justification = "<ожидание>", Scope = "method")]
        private PlcRealArray(PlcArrayAccessor value) : base(value)
        {
            nativeValue = value;
        }

        public float[] Value
        {
            get => nativeValue.Value;
            set => nativeValue.Value = value;
        }

        public PlcReal GetElement(int index)
        {
            return (PlcReal)base.GetElement(index);
        }
        public float GetValue(int index)
        {
            // Reads from the array that Value returns, with no device access. An index outside it
            // throws IndexOutOfRangeException.
            return (float)Value.GetValue(index);
        }
        public float[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return nativeValue.Read(connection.GetInnerConnection());
        }
        public float[] GetValueUsingDevice(PlcDevice device)
        {
            // Throws InvalidCastException if the device's native object is not a NativeDevice.
            return nativeValue.Read((NativeDevice)device.GetNativeDevice());
        }
        public void SetValue(int index, float value)
        {
            Value.SetValue(value, index);
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, float[] value)
        {
            nativeValue.Write(connection.GetInnerConnection(), value);
        }
        public void SetValueUsingDevice(PlcDevice device, float[] value)
        {
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue CreateElement(NativeValueBase value)
        {
            // Element values must be RealVariable2 at run time, or the cast throws
            // InvalidCastException.
            return new PlcReal((RealVariable2)(object)value);
        }
        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcRealArray((PlcArrayAccessor)(object)value);
        }
    }
}
