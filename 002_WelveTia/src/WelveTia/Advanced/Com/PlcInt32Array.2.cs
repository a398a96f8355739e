using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for an array of 32-bit integers, bound by clients through IPlcInt32Array, with
    /// events through IPlcValueEvents. The Guid and ProgId must stay fixed for registered clients.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ComVisible(true)]
    [Guid("8C7978E1-809D-426D-84A0-B05526C25359")]
    [ProgId("IPS7Adv.PlcInt32Array")]
    public class PlcInt32Array : 
      PlcArray,
      IPlcInt32Array
    {
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly NativeInt32Array nativeValue;

        internal PlcInt32Array(string id, int length) : this(new NativeInt32Array((Address)id, length))
        {
        }

        internal PlcInt32Array(string id, int[] value) : this(new NativeInt32Array((Address)id, value))
        {
        }

        [SuppressMessage("Reliability", "CA2000:Избавьтесь от объектов перед потерей области", Justification = "<ожидание>", Scope = "method")]
        private PlcInt32Array(NativeInt32Array value) : base(value)
        {
            // The same native object goes to the base and to this typed field.
            nativeValue = value;
        }

        public int[] Value
        {
            get => nativeValue.Value;
            set => nativeValue.Value = value;
        }

        public PlcInt32 GetElement(int index)
        {
            return (PlcInt32)base.GetElement(index);
        }
        public int GetValue(int index)
        {
            // The unboxing cast matches the int[] element type. An index outside the array throws
            // IndexOutOfRangeException.
            return (int)Value.GetValue(index);
        }
        public int[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return nativeValue.Read(connection.GetInnerConnection());
        }
        public int[] GetValueUsingDevice(PlcDevice device)
        {
            // Throws InvalidCastException if the device's native object is not a NativeDevice.
            return nativeValue.Read((NativeDevice)device.GetNativeDevice());
        }
        public void SetValue(int index, int value)
        {
            Value.SetValue(value, index);
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, int[] value)
        {
            // A null connection fails with NullReferenceException before anything is written.
            nativeValue.Write(connection.GetInnerConnection(), value);
        }
        public void SetValueUsingDevice(PlcDevice device, int[] value)
        {
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue CreateElement(NativeValueBase value)
        {
            return new PlcInt32((IntegerTag)(object)value);
        }
        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcInt32Array((NativeInt32Array)(object)value);
        }
    }
}
