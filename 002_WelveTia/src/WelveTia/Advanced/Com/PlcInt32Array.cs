/*
 * Wraps an Int32ArrayTag so COM clients can read and write a whole array of 32-bit integers at a
 * PLC address, or single elements of its stored value. Value is typed as object for COM; on
 * assignment it passes through ToRawValue and is cast to int[]. GetValue and SetValue index into
 * the array returned by GetInitialValue. The UsingConnection and UsingDevice members hand whole
 * arrays to the wrapped tag. Elements come back as PlcInt32 wrappers.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcArray"/> of <see cref="int"/> values (in the PLC an ARRAY OF DINT) at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcInt32Array")]
    [Guid("8C7978E1-809D-426D-84A0-B05526C25359")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC array of Long values (in the PLC an ARRAY OF DINT) at an address.")]
    public class PlcInt32Array : PlcArray, IPlcInt32Array
    {
        /// <summary>
        /// The same tag is passed to the base; this field keeps it with its concrete type for the
        /// int-typed calls.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Int32ArrayTag wrapped;

        /// <summary>
        /// Creates the tag at the address with the given element count and no values supplied.
        /// </summary>
        internal PlcInt32Array(string address, int length) : this(new Int32ArrayTag((PlcValue2)address, length))
        {
        }

        internal PlcInt32Array(string address, int[] value) : this(new Int32ArrayTag((PlcValue2)address, value))
        {
        }

        /// <summary>
        /// Private, so instances come only from the address constructors or WrapRawValue.
        /// </summary>
        private PlcInt32Array(Int32ArrayTag PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }

        /// <inheritdoc />
        public new object Value
        {
            get => wrapped.GetInitialValue();
            // ToRawValue runs before the cast, so an assigned value that does not come out as an
            // int[] throws InvalidCastException.
            set => wrapped.StoreValue((int[])ToRawValue(value));
        }

        /// <inheritdoc />
        public new PlcInt32 GetElement(int index)
        {
            // Hides the base GetElement to return a typed wrapper; the cast holds when the base
            // builds elements through CreateElement.
            return (PlcInt32)base.GetElement(index);
        }

        /// <inheritdoc />
        public int GetValue(int index)
        {
            return wrapped.GetInitialValue()[index];
        }

        /// <inheritdoc />
        public int[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return wrapped.GetValue(connection.InnerConnection());
        }

        /// <inheritdoc />
        public int[] GetValueUsingDevice(PlcDevice device)
        {
            return wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice());
        }

        /// <inheritdoc />
        public void SetValue(int index, int value)
        {
            // Writes into the array GetInitialValue returns; the stored value changes only if that
            // is the array the tag keeps.
            wrapped.GetInitialValue()[index] = value;
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, ref int[] value)
        {
            // The ref array is passed on as it is and never reassigned here.
            wrapped.SetValueOnConnection(connection.InnerConnection(), value);
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, ref int[] value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
        }

        internal override PlcValue CreateElement(IPlcVariable value)
        {
            // Each element is an Int32Variable wrapped through the internal PlcInt32 constructor.
            return new PlcInt32((Int32Variable)value);
        }

        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            // The cast throws InvalidCastException for any variable that is not an Int32ArrayTag.
            return new PlcInt32Array((Int32ArrayTag)wrapped);
        }
    }
}
