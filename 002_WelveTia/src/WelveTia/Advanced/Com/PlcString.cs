/*
 * Wraps a StringVariable so COM clients can read and write a text value with a maximum length at a
 * PLC address, either through a PlcDeviceConnection or through a PlcDevice. Each member forwards
 * to the wrapped variable. A connection is unwrapped with InnerConnection, and a device with
 * GetWelratorDevice cast to IPlcDevice2. Length reports the maximum the variable was built with.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcValue"/> for a <see cref="string"/> value (in the PLC a STRING) at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcString")]
    [Guid("C156325F-6BF6-4411-B9C5-4D7B894C3516")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC value for a String value (in the PLC a STRING) at an address.")]
    public class PlcString : PlcValue, IPlcString
    {
        /// <summary>
        /// The base receives the same variable; this field keeps its concrete type for the
        /// string-typed calls.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StringVariable wrapped;

        internal PlcString(StringVariable PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }

        /// <summary>
        /// The length given here is what Length later reports through GetMaxLength; the address
        /// string becomes a PlcValue2 through an explicit cast.
        /// </summary>
        internal PlcString(string address, string value, int length) : this(new StringVariable((PlcValue2)address, value, length))
        {
        }

        /// <inheritdoc />
        public int Length => wrapped.GetMaxLength();

        /// <inheritdoc />
        public string Value
        {
            // Takes no connection or device; reading from a PLC goes through
            // GetValueUsingConnection or GetValueUsingDevice.
            get => wrapped.GetInitialValue();
            set => wrapped.StoreValue(value);
        }

        /// <inheritdoc />
        public string GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return wrapped.GetValue(connection.InnerConnection());
        }

        /// <inheritdoc />
        public string GetValueUsingDevice(PlcDevice device)
        {
            return wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice());
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, string value)
        {
            wrapped.SetValueOnConnection(connection.InnerConnection(), value);
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, string value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
        }

        /// <summary>
        /// Called by the base to wrap a raw variable; the cast throws InvalidCastException unless
        /// the variable is a StringVariable.
        /// </summary>
        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            return new PlcString((StringVariable)wrapped);
        }
    }
}
