using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for one single-precision real at an address, bound through IPlcReal with
    /// IPlcValueEvents as its event source. The Guid and ProgId must stay fixed for registered
    /// clients.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("FCD48E19-FC7A-4D70-9763-28E5DF9AABEA")]
    [ProgId("IPS7Adv.PlcReal")]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    public class PlcReal : PlcValue, IPlcReal
    {
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly RealVariable2 nativeValue;

        internal PlcReal(RealVariable2 value) : base(value)
        {
            nativeValue = value;
        }

        internal PlcReal(string id, float value) : this(new RealVariable2((Address)id, value))
        {
        }

        public float Value
        {
            get => nativeValue.Value;
            set => nativeValue.Value = value;
        }

        public float GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return nativeValue.Read(connection.GetInnerConnection());
        }
        public float GetValueUsingDevice(PlcDevice device)
        {
            return nativeValue.Read((NativeDevice)device.GetNativeDevice());
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, float value)
        {
            // A null connection fails with NullReferenceException before anything is written.
            nativeValue.Write(connection.GetInnerConnection(), value);
        }
        public void SetValueUsingDevice(PlcDevice device, float value)
        {
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value);
        }

        internal override PlcValue Wrap(NativeValueBase value)
        {
            // A value of another runtime type throws InvalidCastException.
            return new PlcReal((RealVariable2)(object)value);
        }
    }
}
