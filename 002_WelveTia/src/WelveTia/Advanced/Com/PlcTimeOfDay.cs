using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for a time of day, exposed as a DateTime on day 1 of year 1. Clients bind through
    /// IPlcTimeOfDay.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ComVisible(true)]
    [Guid("A0FA39A5-21B3-4011-A7B5-480D354BD0EC")]
    [ProgId("IPS7Adv.PlcTimeOfDay")]
    public class PlcTimeOfDay : PlcValue, IPlcTimeOfDay
    {
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcTimeOfDayItem nativeValue;

        internal PlcTimeOfDay(PlcTimeOfDayItem value) : base(value)
        {
            nativeValue = value;
        }

        /// <summary>
        /// The date of the given DateTime is dropped, and only its time of day reaches the native
        /// value.
        /// </summary>
        internal PlcTimeOfDay(string id, DateTime value) : this(new PlcTimeOfDayItem((Address)id, value.TimeOfDay))
        {
        }

        public DateTime Value
        {
            get
            {
                var tmp = nativeValue.GetValue();
                // Sub-millisecond ticks and any days are dropped, so 1.23:59:59.9999 reads as
                // 23:59:59.999. A negative span makes the constructor throw
                // ArgumentOutOfRangeException.
                return new DateTime(1, 1, 1, tmp.Hours, tmp.Minutes, tmp.Seconds, tmp.Milliseconds);
            }

            set => nativeValue.SetValue(value.TimeOfDay);
        }

        public DateTime GetValueUsingConnection(PlcDeviceConnection connection)
        {
            var t = nativeValue.Read(connection.GetInnerConnection());
            // Same conversion as Value, applied to the freshly read span.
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
            return new PlcTimeOfDay((PlcTimeOfDayItem)(object)value);
        }
    }
}
