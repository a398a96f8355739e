/*
 * Wraps a NativeS5Time so COM clients can read and write an S5TIME duration at a PLC address as a
 * DateTime. The wrapped variable works with TimeSpan values. Every value crossing this class
 * therefore goes through ValueConverter: ToTimeSpan on the way in and ToDateTime on the way out.
 * The ToRawValue and FromRawValue overrides apply the same conversion to values the base class
 * handles as object. Origin exposes the variable's origin, cast to PlcS5TimeOrigin.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Represents a <see cref="PlcValue"/> for a <see cref="DateTime"/> value (in the PLC a S5TIME) at an address.
    /// </summary>
    [ComVisible(true)]
    [ProgId("IPS7Adv.PlcS5Time")]
    [Guid("5F992019-34D2-42C5-9CE2-9A1AA9CA6821")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [Description("Represents a PLC value for a Date value (in the PLC a S5TIME) at an address.")]
    public class PlcS5Time : PlcValue, IPlcS5Time
    {
        /// <summary>
        /// The base gets the same variable; this field keeps it with its concrete type for the
        /// TimeSpan-typed calls.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private NativeS5Time wrapped;
        internal PlcS5Time(NativeS5Time PlcValue) : base(PlcValue)
        {
            wrapped = PlcValue;
        }
        /// <summary>
        /// The DateTime is turned into a TimeSpan before the variable is built, because the
        /// variable stores durations.
        /// </summary>
        internal PlcS5Time(string address, DateTime value) : this(new NativeS5Time((PlcValue2)address, ValueConverter.ToTimeSpan(value)))
        {
        }

        /// <inheritdoc />
        public PlcS5TimeOrigin Origin => (PlcS5TimeOrigin)wrapped.GetOrigin();

        /// <inheritdoc />
        public DateTime Value
        {
            // The stored TimeSpan is converted back to a DateTime on each read, so the value
            // returned is a fresh conversion and not the stored object.
            get => ValueConverter.ToDateTime(wrapped.GetInitialValue());
            set => wrapped.StoreValue(ValueConverter.ToTimeSpan(value));
        }

        /// <inheritdoc />
        public DateTime GetValueUsingConnection(PlcDeviceConnection connection)
        {
            return ValueConverter.ToDateTime(wrapped.GetValue(connection.InnerConnection()));
        }

        /// <inheritdoc />
        public DateTime GetValueUsingDevice(PlcDevice device)
        {
            return ValueConverter.ToDateTime(wrapped.GetValue((IPlcDevice2)device.GetWelratorDevice()));
        }

        /// <inheritdoc />
        public void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value)
        {
            wrapped.SetValueOnConnection(connection.InnerConnection(), ValueConverter.ToTimeSpan(value));
        }

        /// <inheritdoc />
        public void SetValueUsingDevice(PlcDevice device, DateTime value)
        {
            wrapped.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), ValueConverter.ToTimeSpan(value));
        }

        /// <summary>
        /// A DateTime arriving as object becomes a TimeSpan. Any other value, including one that
        /// already is a TimeSpan, is left to the base conversion.
        /// </summary>
        internal override object ToRawValue(object value)
        {
            if (value is DateTime dt)
                return ValueConverter.ToTimeSpan(dt);

            return base.ToRawValue(value);
        }

        internal override PlcValue WrapRawValue(IPlcVariable wrapped)
        {
            return new PlcS5Time((NativeS5Time)wrapped);
        }

        /// <summary>
        /// Reverses ToRawValue: a TimeSpan becomes a DateTime, and anything else, including null,
        /// is returned as it is without calling the base.
        /// </summary>
        internal override object FromRawValue(object value)
        {
            if (value is TimeSpan ts)
                return ValueConverter.ToDateTime(ts);

            return value;
        }
    }
}
