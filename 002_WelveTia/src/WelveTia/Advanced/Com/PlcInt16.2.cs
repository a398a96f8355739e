using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for one 16-bit integer at an address. Clients bind through IPlcInt16 and receive
    /// IPlcValueEvents, and the Guid and ProgId must stay fixed for registered clients.
    /// </summary>
    [ComVisible(true)]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Guid("9AC54933-314F-477D-A33F-29E777A8C0C9")]
    [ProgId("IPS7Adv.PlcInt16")]
    public class PlcInt16 : PlcValue, IPlcInt16
    {
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ValueDescriptor nativeValue;

        internal PlcInt16(ValueDescriptor value) : base(value)
        {
            nativeValue = value;
        }

        internal PlcInt16(string id, short value) : this(new ValueDescriptor((Address)id, value))
        {
        }

        public short Value
        {
            get => nativeValue.Value;
            set => nativeValue.Value = value;
        }

        public short GetValueUsingConnection(PlcDeviceConnection connection)
        {
            // A null connection fails here with NullReferenceException before any read.
            return nativeValue.Read(connection.GetInnerConnection());
        }
        public short GetValueUsingDevice(PlcDevice device)
        {
            // Throws InvalidCastException if the device's native object is not a NativeDevice.
            return nativeValue.Read((NativeDevice)device.GetNativeDevice());
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, short value)
        {
            nativeValue.Write(connection.GetInnerConnection(), value);
        }
        public void SetValueUsingDevice(PlcDevice device, short value)
        {
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcInt16((ValueDescriptor)(object)value);
        }
    }
}
