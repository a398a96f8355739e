using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for an S5 time value. Clients bind through IPlcS5Time and see it as a DateTime
    /// whose time of day carries the value.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ComVisible(true)]
    [Guid("5F992019-34D2-42C5-9CE2-9A1AA9CA6821")]
    [ProgId("IPS7Adv.PlcS5Time")]
    public class PlcS5Time : PlcValue, IPlcS5Time
    {
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly S5TimeValue nativeValue;

        internal PlcS5Time(S5TimeValue value) : base(value)
        {
            nativeValue = value;
        }

        /// <summary>
        /// Only the time of day of the given DateTime is kept, and the date part is dropped.
        /// </summary>
        internal PlcS5Time(string id, DateTime value) : this(new S5TimeValue((Address)id, value.TimeOfDay))
        {
        }

        public PlcS5TimeOrigin Origin
        {
            get => (PlcS5TimeOrigin)nativeValue.GetTimeBase();
        }
        public DateTime Value
        {
            get
            {
                // Days and sub-millisecond ticks are dropped: a span of 1 day 02:03:04.5678 reads
                // as 02:03:04.567 on day 1 of year 1. A negative span makes the DateTime
                // constructor throw ArgumentOutOfRangeException.
                var tmp = nativeValue.Value;
                return new DateTime(1, 1, 1, tmp.Hours, tmp.Minutes, tmp.Seconds, tmp.Milliseconds);
            }

            set => nativeValue.Value = value.TimeOfDay;
        }

        public DateTime GetValueUsingConnection(PlcDeviceConnection connection)
        {
            var t = nativeValue.Read(connection.GetInnerConnection());
            return new DateTime(1, 1, 1, t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
        }
        public DateTime GetValueUsingDevice(PlcDevice device)
        {
            var t = nativeValue.Read((NativeDevice)device.GetNativeDevice());
            return new DateTime(1, 1, 1, t.Hours, t.Minutes, t.Seconds, t.Milliseconds);
        }
        public void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value)
        {
            nativeValue.Write(connection.GetInnerConnection(), value.TimeOfDay);
        }
        public void SetValueUsingDevice(PlcDevice device, DateTime value)
        {
            nativeValue.Write((NativeDevice)device.GetNativeDevice(), value.TimeOfDay);
        }

        internal override PlcValue Wrap(NativeValueBase value)
        {
            return new PlcS5Time((S5TimeValue)(object)value);
        }
    }
}
