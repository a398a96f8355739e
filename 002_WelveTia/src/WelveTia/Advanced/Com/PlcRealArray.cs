/*
 * Wraps a RealArrayVariable so COM clients can read and write a whole array of single-precision
 * values at a PLC address, or single elements of its stored value. Value is exposed as object for
 * COM; on assignment it goes through ToRawValue and is cast to float[]. GetValue and SetValue work
 * on the array returned by GetInitialValue. The UsingConnection and UsingDevice members pass whole
 * arrays to the wrapped variable. Elements are wrapped as PlcReal.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcArray"/> of <see cref="float"/> values (in the PLC an ARRAY OF REAL) at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcRealArray")]
    [Guid("6D7A196E-B93F-4F13-9ADC-3B283F8CBAD4")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC array of Single values (in the PLC an ARRAY OF REAL) at an address.")]
    public class PlcRealArray : PlcArray, IPlcRealArray
    {
        /// <summary>
        /// The same variable is handed to the base; this field keeps its concrete type for the
        /// float-typed calls below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private RealArrayVariable wrapped;

        /// <summary>
        /// Creates the variable at the address with the given element count and no values supplied.
        /// </summary>
        internal PlcRealArray(string address, int length) : this(new RealArrayVariable((PlcValue2)address, length))
        {
        }

        internal PlcRealArray(string address, float[] value) : this(new RealArrayVariable((PlcValue2)address, value))
        {
        }

        /// <summary>
        /// Private, so outside code goes through the address constructors or WrapRawValue.
        /// </summary>
        private PlcRealArray(RealArrayVariable PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }

        /// <inheritdoc />
        public new object Value
        {
            get => wrapped.GetInitialValue();
            // An assigned value that does not come out of ToRawValue as a float[] makes the cast
            // throw InvalidCastException.
            set => wrapped.StoreValue((float[])ToRawValue(value));
        }

        /// <inheritdoc />
        public new PlcReal GetElement(int index)
        {
            // Hides the base GetElement only to return the typed wrapper; the cast holds when the
            // base builds elements through CreateElement.
            return (PlcReal)base.GetElement(index);
        }

        /// <inheritdoc />
        public float GetValue(int index)
        {
            return wrapped.GetInitialValue()[index];
        }

        /// <inheritdoc />
        public float[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return wrapped.GetValue(connection.InnerConnection());
        }

        /// <inheritdoc />
        public float[] GetValueUsingDevice(PlcDevice device)
        {
            return wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice());
        }

        /// <inheritdoc />
        public void SetValue(int index, float value)
        {
            // The element is written into the array GetInitialValue returns, so the stored value
            // changes only if that array is the one the variable keeps.
            wrapped.GetInitialValue()[index] = value;
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, ref float[] value)
        {
            // The array comes in by ref but is passed on unchanged and never reassigned here.
            wrapped.SetValueOnConnection(connection.InnerConnection(), value);
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, ref float[] value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
        }

        internal override PlcValue CreateElement(IPlcVariable value)
        {
            // Elements are RealTag variables wrapped through the internal PlcReal constructor.
            return new PlcReal((RealTag)value);
        }

        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            // The cast throws InvalidCastException for any variable that is not a
            // RealArrayVariable.
            return new PlcRealArray((RealArrayVariable)wrapped);
        }
    }
}
