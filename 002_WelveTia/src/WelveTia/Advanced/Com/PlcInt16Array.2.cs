using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for an array of 16-bit integers. ClassInterfaceType.None leaves IPlcInt16Array as
    /// the only binding, and the Guid and ProgId must stay fixed for registered clients.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Guid("D3BAECAA-F0F5-4F3F-B5BE-527C385765BD")]
    [ProgId("IPS7Adv.PlcInt16Array")]
    public class PlcInt16Array : 
      PlcArray,
      IPlcInt16Array
    {
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ShortArrayTag nativeValue;

        /// <summary>
        /// Both public routes, by length or by initial values, end in the private constructor
        /// below.
        /// </summary>
        internal PlcInt16Array(string id, int length) : this(new ShortArrayTag((Address)id, length))
        {
        }

        internal PlcInt16Array(string id, short[] value) : this(new ShortArrayTag((Address)id, value))
        {
        }

        [SuppressMessage("Reliability", "CA2000:Избавьтесь от объектов перед потерей области", Justification = "<ожидание>", Scope = "method")]
        private PlcInt16Array(ShortArrayTag value) : base(value)
        {
            nativeValue = value;
        }

        public short[] Value
        {
            get => nativeValue.Value;
            set => nativeValue.Value = value;
        }

        public PlcInt16 GetElement(int index)
        {
            // Throws InvalidCastException if the base hands back anything other than a PlcInt16.
            return (PlcInt16)base.GetElement(index);
        }
        public short GetValue(int index)
        {
            return (short)Value.GetValue(index);
        }
        public short[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return nativeValue.Read(connection.GetInnerConnection());
        }
        public short[] GetValueUsingDevice(PlcDevice device)
        {
            return nativeValue.Read((NativeDevice)device.GetNativeDevice());
        }
        public void SetValue(int index, short value)
        {
            // Changes the array that Value returns, without a connection or device. An index
            // outside it throws IndexOutOfRangeException.
            Value.SetValue(value, index);
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, short[] value)
        {
            nativeValue.Write(connection.GetInnerConnection(), value);
        }
        public void SetValueUsingDevice(PlcDevice device, short[] value)
        {
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue CreateElement(NativeValueBase value)
        {
            return new PlcInt16((ValueDescriptor)(object)value);
        }
        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcInt16Array((ShortArrayTag)(object)value);
        }
    }
}
