/*
 * Wraps an ArrayView so COM clients can read and write a whole array of doubles at a PLC address,
 * or single elements of its stored value. Value is typed as object for COM and passes through
 * ToRawValue before being cast to double[]. GetValue and SetValue index into the array returned by
 * GetInitialValue. The UsingConnection and UsingDevice members hand the whole array to the wrapped
 * view. Elements are PlcDouble wrappers built by CreateElement.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcArray"/> of <see cref="double"/> values at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcDoubleArray")]
    [Guid("B01DDB78-D645-4AE9-BF69-370F9B701A90")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC array of Double values at an address.")]
    public class PlcDoubleArray : PlcArray, IPlcDoubleArray
    {
        /// <summary>
        /// The same view is passed to the base; this field keeps it with its concrete type for the
        /// typed calls below.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ArrayView wrapped;

        /// <summary>
        /// Creates a view of the given length at the address, with no values supplied.
        /// </summary>
        internal PlcDoubleArray(string address, int length) : this(new ArrayView((PlcValue2)address, length))
        {
        }

        internal PlcDoubleArray(string address, double[] value) : this(new ArrayView((PlcValue2)address, value))
        {
        }

        /// <summary>
        /// Private, so instances come only from the address constructors or from WrapRawValue.
        /// </summary>
        private PlcDoubleArray(ArrayView PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }

        /// <inheritdoc />
        public new object Value
        {
            get => wrapped.GetInitialValue();
            // ToRawValue runs first, so whatever a COM client assigns must come out of it as a
            // double[]; any other result makes the cast throw InvalidCastException.
            set => wrapped.StoreValue((double[])ToRawValue(value));
        }

        /// <inheritdoc />
        public new PlcDouble GetElement(int index)
        {
            // Hides the base GetElement only to return the typed wrapper; the cast holds when the
            // base builds the element through CreateElement below.
            return (PlcDouble)base.GetElement(index);
        }

        /// <inheritdoc />
        public double GetValue(int index)
        {
            return wrapped.GetInitialValue()[index];
        }

        /// <inheritdoc />
        public double[] GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return wrapped.GetValue(connection.InnerConnection());
        }

        /// <inheritdoc />
        public double[] GetValueUsingDevice(PlcDevice device)
        {
            return wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice());
        }

        /// <inheritdoc />
        public void SetValue(int index, double value)
        {
            // Writes into the array that GetInitialValue returns, so the stored value changes only
            // if that is the array the view keeps.
            wrapped.GetInitialValue()[index] = value;
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, ref double[] value)
        {
            // The array is taken by ref but never reassigned here; it is passed on as it is.
            wrapped.SetValueOnConnection(connection.InnerConnection(), value);
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, ref double[] value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
        }

        /// <summary>
        /// Each element wraps its LRealTag in a PlcDouble through the scalar class's internal
        /// constructor.
        /// </summary>
        internal override PlcValue CreateElement(IPlcVariable value)
        {
            return new PlcDouble((LRealTag)value);
        }

        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            // The cast throws InvalidCastException for any variable that is not an ArrayView.
            return new PlcDoubleArray((ArrayView)wrapped);
        }
    }
}
