/*
 * Wraps an Int32Variable so COM clients can read and write a 32-bit integer at a PLC address,
 * either through a PlcDeviceConnection or through a PlcDevice. Each member forwards to the wrapped
 * variable. A connection is unwrapped with InnerConnection, and a device with GetWelratorDevice
 * cast to IPlcDevice2. PlcInt32Array wraps its elements through the internal variable constructor.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcValue"/> for a <see cref="int"/> value (in the PLC a DINT) at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcInt32")]
    [Guid("9330D768-86C3-4FC6-8301-018EA8BE3B14")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC value for a Long value (in the PLC a DINT) at an address.")]
    public class PlcInt32 : PlcValue, IPlcInt32
    {
        /// <summary>
        /// The base gets the same variable; this field keeps its concrete type so the int-typed
        /// methods can be called without a cast.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32Variable wrapped;

        internal PlcInt32(Int32Variable PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }

        /// <summary>
        /// The address string is cast explicitly to PlcValue2, and the variable is built with the
        /// given starting value.
        /// </summary>
        internal PlcInt32(string address, int value) : this(new Int32Variable((PlcValue2)address, value))
        {
        }

        /// <inheritdoc />
        public int Value
        {
            // Takes no connection or device; reading from a PLC goes through
            // GetValueUsingConnection or GetValueUsingDevice.
            get => wrapped.GetInitialValue();
            set => wrapped.StoreValue(value);
        }

        /// <inheritdoc />
        public int GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return wrapped.GetValue(connection.InnerConnection());
        }

        /// <inheritdoc />
        public int GetValueUsingDevice(PlcDevice device)
        {
            return wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice());
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, int value)
        {
            wrapped.SetValueOnConnection(connection.InnerConnection(), value);
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, int value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
        }

        /// <summary>
        /// Called by the base to wrap a raw variable; the cast throws InvalidCastException unless
        /// the variable is an Int32Variable.
        /// </summary>
        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            return new PlcInt32((Int32Variable)wrapped);
        }
    }
}
