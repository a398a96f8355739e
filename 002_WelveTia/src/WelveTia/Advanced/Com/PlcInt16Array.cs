/*
 * Wraps a NativeInt16Array so COM clients can read and write a whole array of 16-bit integers at a
 * PLC address, or single elements of its stored value. Value is exposed as object for COM; on
 * assignment it goes through ToRawValue and is then cast to short[]. GetValue and SetValue work on
 * the array returned by GetInitialValue. The UsingConnection and UsingDevice members pass whole
 * arrays to the wrapped array object. Elements are wrapped as PlcInt16.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcArray"/> of <see cref="short"/> values (in the PLC an ARRAY OF INT) at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcInt16Array")]
    [Guid("D3BAECAA-F0F5-4F3F-B5BE-527C385765BD")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC array of Integer values (in the PLC an ARRAY OF INT) at an address.")]
    public class PlcInt16Array : PlcArray, IPlcInt16Array
    {
        /// <summary>
        /// The base receives the same object; this field holds it with its concrete type for the
        /// short-typed calls.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NativeInt16Array wrapped;

        /// <summary>
        /// Creates the array at the address with the given element count and no values supplied.
        /// </summary>
        internal PlcInt16Array(string address, int length) : this(new NativeInt16Array((PlcValue2)address, length))
        {
        }

        internal PlcInt16Array(string address, short[] value) : this(new NativeInt16Array((PlcValue2)address, value))
        {
        }

        /// <summary>
        /// Private, so outside code goes through the address constructors or WrapRawValue.
        /// </summary>
        private PlcInt16Array(NativeInt16Array PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }

        /// <inheritdoc />
        public new object Value
        {
            get => wrapped.GetInitialValue();
            // Whatever a COM client assigns must come out of ToRawValue as a short[]; otherwise
            // the cast throws InvalidCastException.
            set => wrapped.StoreValue((short[])ToRawValue(value));
        }

        /// <inheritdoc />
        public new PlcInt16 GetElement(int index)
        {
            // Hides the base GetElement only to return a typed wrapper; the cast holds when the
            // base builds elements through CreateElement.
            return (PlcInt16)base.GetElement(index);
        }

        /// <inheritdoc />
        public short GetValue(int index)
        {
            return wrapped.GetInitialValue()[index];
        }

        /// <inheritdoc />
        public short[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return wrapped.GetValue(connection.InnerConnection());
        }

        /// <inheritdoc />
        public short[] GetValueUsingDevice(PlcDevice device)
        {
            return wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice());
        }

        /// <inheritdoc />
        public void SetValue(int index, short value)
        {
            // The element is written into the array GetInitialValue returns, so the stored value
            // changes only if that array is the one the object keeps.
            wrapped.GetInitialValue()[index] = value;
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, ref short[] value)
        {
            // Taken by ref, but never reassigned here; the array goes on unchanged by this method.
            wrapped.SetValueOnConnection(connection.InnerConnection(), value);
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, ref short[] value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
        }

        internal override PlcValue CreateElement(IPlcVariable value)
        {
            // Elements are Int16Tag variables, wrapped through the internal PlcInt16 constructor.
            return new PlcInt16((Int16Tag)value);
        }

        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            // The cast throws InvalidCastException for any variable that is not a
            // NativeInt16Array.
            return new PlcInt16Array((NativeInt16Array)wrapped);
        }
    }
}
