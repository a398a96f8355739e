using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.InteropServices;


namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// COM class for a time value, exposed as a DateTime whose time of day carries it. Clients bind
    /// through IPlcTime.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcValueEvents))]
    [ComVisible(true)]
    [Guid("FFA8007E-9EE7-4D73-A725-E93119460B3F")]
    [ProgId("IPS7Adv.PlcTime")]
    [SuppressMessage("Design", "CA1040:Avoid empty interfaces", Justification = "<ожидание>")]
    public class PlcTime : PlcValue, IPlcTime
    {
        [SuppressMessage("Reliability", "CA2213:Disposable fields should be disposed", Justification = "<ожидание>")]
        [SuppressMessage("Performance", "CA1811:Avoid uncalled private code", Justification = "Не обнаружено.")]
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly NativeTime nativeValue;

        internal PlcTime(NativeTime value) : base(value)
        {
            nativeValue = value;
        }

        internal PlcTime(string id, DateTime value) : this(new NativeTime((Address)id, value.TimeOfDay))
        {
        }

        public DateTime Value
        {
            get
            {
                var tmp = nativeValue.Value;
                // Days and ticks below a millisecond are lost: a span of 3.04:05:06.789 reads as
                // 04:05:06.789 on day 1 of year 1. A negative span makes the constructor throw
                // ArgumentOutOfRangeException.
                return new DateTime(1, 1, 1, tmp.Hours, tmp.Minutes, tmp.Seconds, tmp.Milliseconds);
            }

            // Only the time of day is written, so 14:30 on any date stores 14:30.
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
            return new PlcTime((NativeTime)(object)value);
        }
    }
}
