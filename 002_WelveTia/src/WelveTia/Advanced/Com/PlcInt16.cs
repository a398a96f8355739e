/*
 * Wraps an Int16Tag so COM clients can read and write a 16-bit integer at a PLC address, either
 * through a PlcDeviceConnection or through a PlcDevice. Each member forwards to the wrapped tag. A
 * connection is unwrapped with InnerConnection, and a device with GetWelratorDevice cast to
 * IPlcDevice2. PlcInt16Array uses the internal tag constructor to wrap its elements.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcValue"/> for a <see cref="short"/> value (in the PLC an INT) at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcInt16")]
    [Guid("9AC54933-314F-477D-A33F-29E777A8C0C9")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC value for a Integer value (in the PLC an INT) at an address.")]
    public class PlcInt16 : PlcValue, IPlcInt16
    {
        /// <summary>
        /// The same tag is given to the base class; keeping it here with its concrete type lets the
        /// members call its short-typed methods directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int16Tag wrapped;

        internal PlcInt16(Int16Tag PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }

        /// <summary>
        /// The address string becomes a PlcValue2 through an explicit cast, then the tag is built
        /// with the starting value.
        /// </summary>
        internal PlcInt16(string address, short value) : this(new Int16Tag((PlcValue2)address, value))
        {
        }

        /// <inheritdoc />
        public short Value
        {
            // No connection or device is passed here; reading from a PLC goes through the
            // UsingConnection or UsingDevice getters.
            get => wrapped.GetInitialValue();
            set => wrapped.StoreValue(value);
        }

        /// <inheritdoc />
        public short GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return wrapped.GetValue(connection.InnerConnection());
        }

        /// <inheritdoc />
        public short GetValueUsingDevice(PlcDevice device)
        {
            return wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice());
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, short value)
        {
            wrapped.SetValueOnConnection(connection.InnerConnection(), value);
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, short value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
        }

        /// <summary>
        /// Used by the base to wrap a raw variable; the cast throws InvalidCastException unless the
        /// variable is an Int16Tag.
        /// </summary>
        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            return new PlcInt16((Int16Tag)wrapped);
        }
    }
}
