/*
 * Wraps an LRealTag so COM clients can read and write a double at a PLC address, either through a
 * PlcDeviceConnection or through a PlcDevice. Every member hands the call straight to the wrapped
 * tag. A connection is unwrapped with InnerConnection, and a device with GetWelratorDevice cast to
 * IPlcDevice2. PlcDoubleArray builds its element wrappers through the internal tag constructor.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcValue"/> for a <see cref="double"/> value at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcDouble")]
    [Guid("BB9882D8-B5B1-4AED-9005-0493D24779F6")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC value for a Double value at an address.")]
    public class PlcDouble : PlcValue, IPlcDouble
    {
        /// <summary>
        /// The same tag is handed to the base class; this field keeps it with its concrete type so
        /// the members below can call its double-typed methods.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private LRealTag wrapped;

        internal PlcDouble(LRealTag PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }

        /// <summary>
        /// Builds the tag from the address string, which an explicit cast turns into a PlcValue2,
        /// and from the given starting value.
        /// </summary>
        internal PlcDouble(string address, double value) : this(new LRealTag((PlcValue2)address, value))
        {
        }

        /// <inheritdoc />
        public double Value
        {
            // Takes no connection or device; a read from a PLC goes through
            // GetValueUsingConnection or GetValueUsingDevice.
            get => wrapped.GetInitialValue();
            set => wrapped.StoreValue(value);
        }

        /// <inheritdoc />
        public double GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return wrapped.GetValue(connection.InnerConnection());
        }

        /// <inheritdoc />
        public double GetValueUsingDevice(PlcDevice device)
        {
            return wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice());
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, double value)
        {
            wrapped.SetValueOnConnection(connection.InnerConnection(), value);
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, double value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
        }

        /// <summary>
        /// The base calls this to wrap a raw variable; the cast throws InvalidCastException if the
        /// variable is not an LRealTag.
        /// </summary>
        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            return new PlcDouble((LRealTag)wrapped);
        }
    }
}
