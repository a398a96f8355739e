/*
 * A date-time value for the device's 'DTL' format (the counter that stood here, BoundedValue, now
 * stands in Rfc1006Connection.cs beside its caller) keeps its DateTime
 * within MinValue and MaxValue in every constructor and in the Value setter, and reads and writes
 * through the connection's date-time-long calls. Static helpers convert between DateTime and the
 * 12-byte 'DTL' layout: a big-endian year, one byte each for month, day, weekday, hour, minute and
 * second, and a big-endian nanosecond count.
 */
using System;
using System.Diagnostics;
using WelveTia;
using WelveTia.Advanced;
using Lorvirix;

namespace PlcAccess
{
    #region Date-times

    /// <summary>
    /// Represents a S7 'DTL'.
    /// </summary>
    internal sealed class DateTimeTag : PlcVariable<DateTime>
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public DateTimeTag(PlcTarget target)
            : this(target, MinValue)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DateTimeTag(PlcDateTimeLongType type)
            : this(type, MinValue)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DateTimeTag(PlcTarget target, DateTime value)
            : this(PlcDateTimeLongType.Of(target), value)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DateTimeTag(PlcDateTimeLongType type, DateTime value)
            : base(type, value)
        {
            // The base constructor has already run with the value before this check, so an
            // out-of-range value throws after base initialization but before the object is handed
            // out. The overloads without a value pass MinValue, which always passes the check.
            if (value < MinValue || value > MaxValue)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216593));
            }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DateTimeTag(PlcTarget target, PlcIdentifier name)
            : this(target, name, MinValue)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DateTimeTag(PlcDateTimeLongType type, PlcIdentifier name)
            : this(type, name, MinValue)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DateTimeTag(PlcTarget target, PlcIdentifier name, DateTime value)
            : this(PlcDateTimeLongType.Of(target), name, value)
        {
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public DateTimeTag(PlcDateTimeLongType type, PlcIdentifier name, DateTime value)
            : base(type, name, value)
        {
            // This is the same range rule as the unnamed overload, applied after the named base
            // constructor.
            if (value < MinValue || value > MaxValue)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216592));
            }
        }

        /// <summary>
        /// Represents the maximum supported value, <see cref="PlcDateTimeLongType.MaxValue"/>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly DateTime MaxValue = PlcDateTimeLongType.MaxValue;
        /// <summary>
        /// Represents the minimum supported value, <see cref="PlcDateTimeLongType.MinValue"/>.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly DateTime MinValue = PlcDateTimeLongType.MinValue;

        /// <inheritdoc />
        public override DateTime Value
        {
            get => base.Value;
            set
            {
                Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
                // Every assignment, including those made by ReadFromDevice and WriteToDevice, has
                // to pass this inclusive range check before the base stores the value.
                if (value < MinValue || value > MaxValue)
                {
                    throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216571));
                }

                base.Value = value;
            }
        }

        /// <summary>
        /// Converts a given instance of <see cref="DateTime"/> to a new array instance of 12 bytes in 'DTL' format.
        /// </summary>
        public static byte[] ToBytes(DateTime value)
        {
            // The result is always a new 12-byte array. Byte 4 carries the weekday and bytes 8 to
            // 11 the sub-second part.
            byte[] bytes = new byte[12];
            // BitConverter yields host order, and HostToNetworkOrder reverses it on little-endian
            // hosts, so the year is stored big-endian on any host. For example, 2024 (0x07E8)
            // becomes 07 E8.
            Array.Copy(BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((short)value.Year)), 0, bytes, 0, 2);
            bytes[2] = (byte)value.Month;
            bytes[3] = (byte)value.Day;
            // DayOfWeek counts Sunday as 0, so the stored weekday runs from 1 for Sunday to 7 for
            // Saturday.
            bytes[4] = (byte)((int)value.DayOfWeek + 1);
            bytes[5] = (byte)value.Hour;
            bytes[6] = (byte)value.Minute;
            bytes[7] = (byte)value.Second;
            // Ticks modulo 10,000,000 keeps the sub-second part in 100-nanosecond units, and
            // multiplying by 100 gives nanoseconds. For example, 0.25 s is 2,500,000 ticks, or
            // 250,000,000 ns. The largest result, 999,999,900, fits in an int.
            Array.Copy(BitConverter.GetBytes(System.Net.IPAddress.HostToNetworkOrder((int)((value.TimeOfDay.Ticks % 10000000L) * 100L))), 0, bytes, 8, 4);
            return bytes;
        }

        /// <summary>
        /// Converts a given 12-byte 'DTL' of <paramref name="bytes"/> to a new instance of <see cref="DateTime"/>.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="bytes"/> length is less than 12.</exception>
        /// <exception cref="FormatException"><paramref name="bytes"/> contains invalid text representation of a 'DTL' value.</exception>
        public static DateTime FromBytes(byte[] bytes)
        {
            // At least 12 bytes are required. Longer arrays are accepted, and anything past byte
            // 11 is ignored.
            Guard2.EnsureInRange<int>(bytes.Length, StringResources.GetString(-1445216562), 12, int.MaxValue);

            // The fields are read at the offsets ToBytes writes: the year at 0, then single bytes
            // from 2.
            ushort year = NetworkByteConverter.ReadUInt16(bytes, 0);
            byte month = bytes[2];
            byte day = bytes[3];
            uint nanoseconds;
            // Byte 4, the weekday, is never read; the resulting DateTime derives its own day of
            // week.
            byte hour = bytes[5];
            byte minute = bytes[6];
            byte second = bytes[7];
            nanoseconds = NetworkByteConverter.ReadUInt32(bytes, 8);

            // Counts of one second or more are rejected with FormatException rather than carried
            // into the seconds.
            if (nanoseconds > 999999999u)
            {
                throw new FormatException(StringResources.GetString(-1445216547));
            }

            // A zero year, month or day is raised to 1, so an unset DTL decodes to 0001-01-01
            // instead of failing in the DateTime constructor. Other out-of-range fields, such as
            // month 13 or hour 24, still throw ArgumentOutOfRangeException there.
            if (year == 0)
            {
                year = 1;
            }

            if (month == 0)
            {
                month = 1;
            }

            if (day == 0)
            {
                day = 1;
            }

            DateTime result = new DateTime(year, month, day, hour, minute, second);
            // Dividing by 100 turns nanoseconds into ticks and truncates the remainder. For
            // example, 250,000,050 ns gives 2,500,000 ticks.
            return result.AddTicks(nanoseconds / 100u);
        }

        /// <inheritdoc />
        public override bool IsValidValue(object value)
        {
            // The range test runs only after the base check has accepted the value.
            bool isValid = base.IsValidValue(value);
            if (isValid)
            {
                DateTime dateTime = (DateTime)value;
                isValid = dateTime >= MinValue && dateTime <= MaxValue;
            }

            return isValid;
        }

        /// <inheritdoc />
        protected override DateTime ReadFromDevice(PlcDeviceConnection connection)
        {
            // Assigning through Value applies the range check, so a device value outside MinValue
            // and MaxValue throws instead of being stored.
            Value = connection.ReadDateTimeLong((PlcDateTimeLongType)Type);
            return Value;
        }

        /// <inheritdoc />
        protected override IPlcValue CreateRelocated(PlcAddress address)
        {
            // The relocated tag keeps both the name and the current value.
            return new DateTimeTag((PlcTarget)address, Name, Value);
        }

        /// <inheritdoc />
        protected override void WriteToDevice(PlcDeviceConnection connection, DateTime value)
        {
            // The local value is updated only after the device write returns. If the write throws,
            // Value keeps its previous content.
            connection.WriteDateTimeLong((PlcDateTimeLongType)Type, value);
            Value = value;
        }
    }

    #endregion
}
