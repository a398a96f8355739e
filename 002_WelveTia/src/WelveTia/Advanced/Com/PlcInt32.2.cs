using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for one 32-bit integer. Clients bind through IPlcInt32 and receive
    /// IPlcValueEvents, and the Guid and ProgId are fixed identities for registered clients.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ComVisible(true)]
    [Guid("9330D768-86C3-4FC6-8301-018EA8BE3B14")]
    [ProgId("IPS7Adv.PlcInt32")]
    [SuppressMessage("Design", "CA1040:Avoid empty interfaces", Justification = "<ожидание>")]
    public class PlcInt32 : PlcValue, IPlcInt32
    {
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IntegerTag nativeValue;

        /// <summary>
        /// Keeps the typed native value so Value, Read and Write need no cast from the base.
        /// </summary>
        internal PlcInt32(IntegerTag value) : base(value)
        {
            nativeValue = value;
        }

        internal PlcInt32(string id, int value) : this(new IntegerTag((Address)id, value))
        {
        }

        public int Value
        {
            get => nativeValue.Value;
            set => nativeValue.Value = value;
        }

        public int GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return nativeValue.Read(connection.GetInnerConnection());
        }
        public int GetValueUsingDevice(PlcDevice device)
        {
            return nativeValue.Read((NativeDevice)device.GetNativeDevice());
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, int value)
        {
            nativeValue.Write(connection.GetInnerConnection(), value);
        }
        public void SetValueUsingDevice(PlcDevice device, int value)
        {
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue Wrap(NativeValueBase value)
        {
            // Wraps another native value in a new PlcInt32. A value of another runtime type throws
            // InvalidCastException.
            return new PlcInt32((IntegerTag)(object)value);
        }
    }
}
