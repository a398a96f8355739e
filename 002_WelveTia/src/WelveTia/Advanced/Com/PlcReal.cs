/*
 * Wraps a RealTag so COM clients can read and write a single-precision value at a PLC address,
 * either through a PlcDeviceConnection or through a PlcDevice. Each member forwards to the wrapped
 * tag. A connection is unwrapped with InnerConnection, and a device with GetWelratorDevice cast to
 * IPlcDevice2. PlcRealArray wraps its elements through the internal tag constructor.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcValue"/> for a <see cref="float"/> value (in the PLC a REAL) at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcReal")]
    [Guid("FCD48E19-FC7A-4D70-9763-28E5DF9AABEA")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC value for a Single value (in the PLC a REAL) at an address.")]
    public class PlcReal : PlcValue, IPlcReal
    {
        /// <summary>
        /// The base receives the same tag; this field keeps it with its concrete type so the
        /// float-typed methods can be called directly.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RealTag wrapped;

        internal PlcReal(RealTag PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }

        /// <summary>
        /// The address string becomes a PlcValue2 through an explicit cast, and the tag is built
        /// with the given starting value.
        /// </summary>
        internal PlcReal(string address, float value) : this(new RealTag((PlcValue2)address, value))
        {
        }

        /// <inheritdoc />
        public float Value
        {
            // Takes no connection or device; reading from a PLC goes through
            // GetValueUsingConnection or GetValueUsingDevice.
            get => wrapped.GetInitialValue();
            set => wrapped.StoreValue(value);
        }

        /// <inheritdoc />
        public float GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return wrapped.GetValue(connection.InnerConnection());
        }

        /// <inheritdoc />
        public float GetValueUsingDevice(PlcDevice device)
        {
            return wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice());
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, float value)
        {
            wrapped.SetValueOnConnection(connection.InnerConnection(), value);
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, float value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
        }

        /// <summary>
        /// Used by the base to wrap a raw variable; the cast throws InvalidCastException unless the
        /// variable is a RealTag.
        /// </summary>
        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            return new PlcReal((RealTag)wrapped);
        }
    }
}
