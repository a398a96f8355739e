using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for a double array at one address. ClassInterfaceType.None means clients bind only
    /// through IPlcDoubleArray, and events come through IPlcValueEvents. Registered clients look up
    /// the Guid and ProgId, so changing either breaks them.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ComVisible(true)]
    [Guid("B01DDB78-D645-4AE9-BF69-370F9B701A90")]
    [ProgId("IPS7Adv.PlcDoubleArray")]
    public class PlcDoubleArray : 
      PlcArray,
      IPlcDoubleArray
    {
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly NativeDoubleArray nativeValue;

        internal PlcDoubleArray(string id, int length) : this(new NativeDoubleArray((Address)id, length))
        {
        }

        internal PlcDoubleArray(string id, double[] value) : this(new NativeDoubleArray((Address)id, value))
        {
        }

        [SuppressMessage("Reliability", "CA2000:Избавьтесь от объектов перед потерей области", Justification = "<ожидание>", Scope = "method")]
        private PlcDoubleArray(NativeDoubleArray value) : base(value)
        {
            // Kept alongside the base reference so typed reads and writes need no cast.
            nativeValue = value;
        }

        public double[] Value
        {
            get => nativeValue.Value;
            set => nativeValue.Value = value;
        }

        public PlcDouble GetElement(int index)
        {
            return (PlcDouble)base.GetElement(index);
        }
        /// <summary>
        /// Reads from the array that Value returns and takes no connection or device. An index
        /// outside that array throws IndexOutOfRangeException.
        /// </summary>
        public double GetValue(int index)
        {
            return (double)Value.GetValue(index);
        }
        public double[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return nativeValue.Read(connection.GetInnerConnection());
        }
        public double[] GetValueUsingDevice(PlcDevice device)
        {
            return nativeValue.Read((NativeDevice)device.GetNativeDevice());
        }
        public void SetValue(int index, double value)
        {
            Value.SetValue(value, index);
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, double[] value)
        {
            nativeValue.Write(connection.GetInnerConnection(), value);
        }
        public void SetValueUsingDevice(PlcDevice device, double[] value)
        {
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue CreateElement(NativeValueBase value)
        {
            // Casting through object compiles for any target type. An element of another runtime
            // type throws InvalidCastException.
            return new PlcDouble((PlcDoubleItem)(object)value);
        }
        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcDoubleArray((NativeDoubleArray)(object)value);
        }
    }
}
