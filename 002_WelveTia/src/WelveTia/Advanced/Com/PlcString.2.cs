using System;
using System.Diagnostics;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for a string at an address with a fixed maximum length, bound through IPlcString.
    /// </summary>
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Guid("C156325F-6BF6-4411-B9C5-4D7B894C3516")]
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcString")]
    [ClassInterface(ClassInterfaceType.None)]
    public class PlcString : PlcValue, IPlcString
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Text2 nativeValue;

        internal PlcString(Text2 value) : base(value)
        {
            nativeValue = value;
        }

        internal PlcString(string id, string value, int length) : this(new Text2((Address)id, value, length))
        {
        }

        /// <summary>
        /// Reports the maximum length, not the length of the current Value.
        /// </summary>
        public int Length => nativeValue.GetMaxLength();

        public string Value
        {
            get => nativeValue.Value;
            set => nativeValue.Value = value;
        }

        public string GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return nativeValue.Read(connection.GetInnerConnection());
        }
        public string GetValueUsingDevice(PlcDevice device)
        {
            return nativeValue.Read((NativeDevice)device.GetNativeDevice());
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, string value)
        {
            // A null connection fails with NullReferenceException before anything is written.
            nativeValue.Write(connection.GetInnerConnection(), value);
        }
        public void SetValueUsingDevice(PlcDevice device, string value)
        {
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value);
        }

        /// <summary>
        /// A value of another runtime type throws InvalidCastException.
        /// </summary>
        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcString((Text2)(object)value);
        }
    }
}
