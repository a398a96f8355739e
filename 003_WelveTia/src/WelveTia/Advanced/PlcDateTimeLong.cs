/*
 * Wraps a DateTime exchanged with a device, keeps it within the bounds taken from
 * PlcDateTimeLongType, and converts it to and from a 12-byte layout. Every constructor and the
 * Value setter reject dates outside MinValue..MaxValue with ArgumentOutOfRangeException.
 * GetValueCore and SetValueCore pass the cast PlcDateTimeLongType to the connection and then store
 * the result through Value, so the same range check also applies to dates coming from the device.
 */
using System;
using System.Net;
using System.Text;

namespace WelveTia.Advanced
{
    public class PlcDateTimeLong : PlcValue<DateTime>
    {
        public static readonly DateTime MaxValue = PlcDateTimeLongType.MaxValue;
        public static readonly DateTime MinValue = PlcDateTimeLongType.MinValue;

        /// <summary>
        /// Overloads without a value start at MinValue, 1970-01-01, which passes the range check in
        /// the constructor they chain to.
        /// </summary>
        public PlcDateTimeLong(PlcIdentity identity) : this(identity, MinValue) { }
        public PlcDateTimeLong(PlcDateTimeLongType type) : this(type, MinValue) { }
        public PlcDateTimeLong(PlcIdentity identity, DateTime value) : this(PlcDateTimeLongType.Of(identity), value) { }
        public PlcDateTimeLong(PlcDateTimeLongType type, DateTime value) : base(type, value)
        {
            if (value < MinValue || value > MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        public PlcDateTimeLong(PlcIdentity identity, PlcName name) : this(identity, name, MinValue) { }
        public PlcDateTimeLong(PlcDateTimeLongType type, PlcName name) : this(type, name, MinValue) { }
        public PlcDateTimeLong(PlcIdentity identity, PlcName name, DateTime value) : this(PlcDateTimeLongType.Of(identity), name, value) { }
        public PlcDateTimeLong(PlcDateTimeLongType type, PlcName name, DateTime value): base(type, name, value)
        {
            if (value < MinValue || value > MaxValue)
            {
                throw new ArgumentOutOfRangeException(nameof(value));
            }
        }

        public override DateTime Value 
        {
            get => base.Value;
            set
            {
                ArgumentGuard.ValidateNotNull(value, nameof(value), false);
                if (value < MinValue || value > MaxValue)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }
                base.Value = value;
            }
        }

        /// <summary>
        /// Layout: bytes 0–1 hold the year big-endian; 2 the month; 3 the day; 4 the weekday, with
        /// Sunday as 1 and Saturday as 7; 5–7 the hour, minute and second; 8–11 the sub-second
        /// nanoseconds, big-endian.
        /// </summary>
        public static byte[] GetBytes(DateTime value)
        {
            byte[] output = new byte[12];
            Array.Copy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)value.Year)), 0, output, 0, 2);
            output[2] = (byte)value.Month;
            output[3] = (byte)value.Day;
            output[4] = (byte)((int)value.DayOfWeek + 1);
            output[5] = (byte)value.Hour;
            output[6] = (byte)value.Minute;
            output[7] = (byte)value.Second;
            // Ticks are 100 ns each, so the tick remainder within the second times 100 gives
            // nanoseconds; half a second past the second, 5,000,000 ticks become 500,000,000.
            Array.Copy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)((value.TimeOfDay.Ticks % TimeSpan.TicksPerSecond) * 100))), 0, output, 8, 4);
            return output;
        }
        public static DateTime GetDateTime(byte[] values)
        {
            // Bytes past the twelfth are ignored. Byte 4, the weekday, is not read back, since
            // DateTime derives it from the date.
            ArgumentGuard.ValidateInRange(values.Length, nameof(values), 12, int.MaxValue);
            ushort year = PlcBytes.ReadUInt16(values, 0);
            byte month = values[2];
            byte day = values[3];
            byte hour = values[5];
            byte minute = values[6];
            byte second = values[7];
            uint nanosecond = PlcBytes.ReadUInt32(values, 8);
            // More than 999,999,999 nanoseconds would spill past one second, so such input is
            // rejected as malformed.
            if (nanosecond > 999999999)
            {
                throw new FormatException();
            }

            // A zero year, month or day would make the DateTime constructor throw, so each is
            // raised to 1; an all-zero buffer therefore decodes to 0001-01-01 00:00:00.
            if (year == 0) { year = 1; }
            if (month == 0) { month = 1; }
            if (day == 0) { day = 1; }

            DateTime dt = new DateTime(year, month, day, hour, minute, second);
            // Integer division drops the last two nanosecond digits: 123,456,789 ns becomes
            // 1,234,567 ticks.
            return dt.AddTicks(nanosecond / 100);
        }

        public override bool IsValidValue(object value)
        {
            bool result = base.IsValidValue(value);
            if (result)
            {
                DateTime temp = (DateTime)value;
                result = temp >= MinValue && temp <= MaxValue;
            }

            return result;
        }

        /// <summary>
        /// Assigning through Value runs the range check, so a device date outside the bounds throws
        /// here rather than being stored.
        /// </summary>
        protected override DateTime GetValueCore(PlcDeviceConnection connection)
        {
            Value = connection.ReadDateTimeLong((PlcDateTimeLongType)Type);
            return Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            // The copy keeps the name and value, and the address is passed where the constructor
            // expects a PlcIdentity, so the type is looked up for the new location.
            return new PlcDateTimeLong(address, Name, Value);
        }
        protected override void SetValueCore(PlcDeviceConnection connection, DateTime value)
        {
            // Value is only updated after the write returns, so a write that throws leaves the
            // previous value in place.
            connection.WriteDateTimeLong((PlcDateTimeLongType)Type, value);
            Value = value;
        }
    }
}
