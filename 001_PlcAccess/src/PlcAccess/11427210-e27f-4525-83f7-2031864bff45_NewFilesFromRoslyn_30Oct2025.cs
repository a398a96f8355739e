/*
 * A date-time variable packs values into eight decimal-coded bytes through BcdConverter, beside
 * an address regex built from resource fragments. (The ISO connection that opened this file,
 * Rfc1006Connection2, now stands in Rfc1006Connection.cs; the reflection and enum helpers stand in
 * their own files.)
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using WelveTia.Advanced;
using Lorvirix.Link.IsoOnTcp;

namespace PlcAccess
{
    /// <summary>
    /// A controller date-time variable whose value must stay between PlcDateTimeType.MinValue and
    /// MaxValue. Constructors, the setter and IsValidValue all enforce this range, and static
    /// helpers convert to and from the 8-byte wire form.
    /// </summary>
    internal sealed class PlcDateTimeVariable : PlcVariable<DateTime>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly DateTime MaxDateTime = PlcDateTimeType.MaxValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly DateTime MinDateTime = PlcDateTimeType.MinValue;

        public override DateTime Value
        {
            get
            {
                return base.Value;
            }
            // Reads from the device and relocated copies pass through this setter, so they are
            // range-checked as well.
            set
            {
                Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
                if (value < MinDateTime || value > MaxDateTime)
                {
                    throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216639));
                }

                base.Value = value;
            }
        }

        /// <summary>
        /// Constructors without a value start at MinDateTime, which always passes the range check.
        /// </summary>
        public PlcDateTimeVariable(PlcTarget target)
            : this(target, MinDateTime)
        {
        }

        public PlcDateTimeVariable(PlcDateTimeType type)
            : this(type, MinDateTime)
        {
        }

        public PlcDateTimeVariable(PlcTarget target, DateTime value)
            : this(PlcDateTimeType.Of(target), value)
        {
        }

        /// <summary>
        /// Every constructor ends up at this one or at the named one below, and both repeat the
        /// range check after the base constructor has run.
        /// </summary>
        public PlcDateTimeVariable(PlcDateTimeType type, DateTime value)
            : base(type, value)
        {
            if (value < MinDateTime || value > MaxDateTime)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216661));
            }
        }

        public PlcDateTimeVariable(PlcTarget target, PlcIdentifier name)
            : this(target, name, MinDateTime)
        {
        }

        public PlcDateTimeVariable(PlcDateTimeType type, PlcIdentifier name)
            : this(type, name, MinDateTime)
        {
        }

        public PlcDateTimeVariable(PlcTarget target, PlcIdentifier name, DateTime value)
            : this(PlcDateTimeType.Of(target), name, value)
        {
        }

        public PlcDateTimeVariable(PlcDateTimeType type, PlcIdentifier name, DateTime value)
            : base(type, name, value)
        {
            if (value < MinDateTime || value > MaxDateTime)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216644));
            }
        }

        /// <summary>
        /// Builds the 8-byte form: bytes 0 to 5 hold year, month, day, hour, minute and second as
        /// two-digit BCD. Byte 6 holds the millisecond hundreds and tens, and byte 7 holds the
        /// millisecond ones in its high nibble and the weekday in its low nibble. For example, a
        /// Wednesday at 456 ms gives byte 6 = 0x45 and byte 7 = 0x64.
        /// </summary>
        public static byte[] ToS7Bytes(DateTime value)
        {
            byte[] bytes = new byte[8];
            // Only two year digits are stored. 1995 is written as 95 and 2024 as 24, and IntToBcd
            // throws for any year outside 1900 to 2099.
            if (value.Year < 2000)
            {
                bytes[0] = BcdConverter.IntToBcd(value.Year - 1900);
            }
            else
            {
                bytes[0] = BcdConverter.IntToBcd(value.Year - 2000);
            }

            bytes[1] = BcdConverter.IntToBcd(value.Month);
            bytes[2] = BcdConverter.IntToBcd(value.Day);
            bytes[3] = BcdConverter.IntToBcd(value.Hour);
            bytes[4] = BcdConverter.IntToBcd(value.Minute);
            bytes[5] = BcdConverter.IntToBcd(value.Second);
            // Millisecond digits are packed as raw nibbles rather than through IntToBcd, because
            // three digits span two bytes.
            int milliseconds = value.Millisecond;
            int hundreds = milliseconds / 100;
            bytes[6] = (byte)(hundreds << 4);
            bytes[6] |= (byte)((milliseconds - hundreds * 100) / 10);
            bytes[7] = (byte)(milliseconds % 10 << 4);
            // DayOfWeek runs from Sunday = 0, so the stored weekday runs from Sunday = 1 to
            // Saturday = 7.
            bytes[7] |= (byte)((int)value.DayOfWeek + 1);
            return bytes;
        }

        /// <summary>
        /// Reverses ToS7Bytes. It ignores the weekday nibble and any bytes after the eighth.
        /// </summary>
        public static DateTime FromS7Bytes(byte[] bytes)
        {
            // At least 8 bytes are required; a longer array is accepted and its extra bytes are
            // ignored.
            Guard2.EnsureInRange<int>(bytes.Length, StringResources.GetString(-1445216630), 8, int.MaxValue);
            int year = BcdConverter.BcdToInt(bytes[0]);
            // Two-digit years from 90 to 99 map to 1990 to 1999, and 00 to 89 map to 2000 to 2089.
            // So 0x95 reads as 1995 and 0x24 as 2024.
            if (year < 90)
            {
                year += 2000;
            }
            else
            {
                year += 1900;
            }

            int month = BcdConverter.BcdToInt(bytes[1]);
            int day = BcdConverter.BcdToInt(bytes[2]);
            int hour = BcdConverter.BcdToInt(bytes[3]);
            int minute = BcdConverter.BcdToInt(bytes[4]);
            int second = BcdConverter.BcdToInt(bytes[5]);
            // For example, byte 6 = 0x45 and byte 7 = 0x64 give 400 + 50 + 6 = 456 ms.
            int hundreds = ((bytes[6] & 0xF0) >> 4) * 100;
            int tens = (bytes[6] & 0xF) * 10;
            int ones = (bytes[7] & 0xF0) >> 4;
            int milliseconds = hundreds + tens + ones;
            // A month or day of 0 is raised to 1 so that the DateTime constructor does not throw
            // on it. Other out-of-range fields still throw there.
            if (month == 0)
            {
                month = 1;
            }

            if (day == 0)
            {
                day = 1;
            }

            return new DateTime(year, month, day, hour, minute, second, milliseconds);
        }

        /// <summary>
        /// The base check runs first, so the cast to DateTime is only reached for values the base
        /// accepts.
        /// </summary>
        public override bool IsValidValue(object? value)
        {
            bool num = base.IsValidValue(value);
            if (num)
            {
                DateTime dateTime = (DateTime)value!;
                num = dateTime >= MinDateTime && dateTime <= MaxDateTime;
            }

            return num;
        }

        /// <summary>
        /// The result goes through the Value setter, so a device date outside the allowed range
        /// throws instead of being stored.
        /// </summary>
        protected override DateTime ReadFromDevice(PlcDeviceConnection connection)
        {
            Value = connection.ReadDateTime((PlcDateTimeType)Type);
            return Value;
        }

        /// <summary>
        /// The copy keeps this variable's name and current value and casts the new address to
        /// PlcTarget.
        /// </summary>
        protected override PlcValue2 CreateRelocated(PlcAddress address)
        {
            return new PlcDateTimeVariable((PlcTarget)address, Name, Value);
        }

        /// <summary>
        /// Value is updated only after the device write returns, so a failed write leaves the
        /// cached value unchanged.
        /// </summary>
        protected override void WriteToDevice(PlcDeviceConnection connection, DateTime value)
        {
            connection.WriteDateTime((PlcDateTimeType)Type, value);
            Value = value;
        }
    }


    /// <summary>
    /// A compiled regex for controller addresses, assembled from resource fragments. The chosen
    /// variant selects the alternation list in its final group.
    /// </summary>
    [Serializable]
    internal sealed class PlcAddressRegex : Regex
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly string NumberPattern = StringResources.GetString(-1445219795);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly string SuffixPattern = StringResources.GetString(-1445219783);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly string BasePattern = StringResources.GetString(-1445224379);

        /// <summary>
        /// Holds the variant passed to the public constructor. The serialization constructor does
        /// not set it, so a deserialized instance keeps the field's default value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PatternVariant variant;

        /// <summary>
        /// The pattern is built in the base constructor call, before the field is assigned, so
        /// BuildPattern must be static and use only its argument.
        /// </summary>
        public PlcAddressRegex(PatternVariant variant)
            : base(PlcAddressRegex.BuildPattern(variant), GetOptions())
        {
            this.variant = variant;
        }

        private PlcAddressRegex(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public PatternVariant GetVariant()
        {
            return variant;
        }

        /// <summary>
        /// IgnorePatternWhitespace makes unescaped spaces in the pattern fragments insignificant,
        /// and Compiled trades construction time for faster matching.
        /// </summary>
        private static RegexOptions GetOptions()
        {
            return RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace;
        }

        /// <summary>
        /// Both branches join the same base, number and suffix fragments and differ only in the
        /// eight-item alternation list near the end. The default variant uses one list, and every
        /// other value uses the second.
        /// </summary>
        private static string BuildPattern(PatternVariant variant)
        {
            if (variant == default(PatternVariant))
            {
                return StringResources.GetString(-1445224359) + BasePattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), StringResources.GetString(-1445219525), StringResources.GetString(-1445224342)) + StringResources.GetString(-1445224324) + NumberPattern + StringResources.GetString(-1445224306) + SuffixPattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), StringResources.GetString(-1445219533), StringResources.GetString(-1445219518), StringResources.GetString(-1445219510), StringResources.GetString(-1445219502), StringResources.GetString(-1445219494), StringResources.GetString(-1445219486), StringResources.GetString(-1445219467), StringResources.GetString(-1445219460)) + StringResources.GetString(-1445224293);
            }

            return StringResources.GetString(-1445224359) + BasePattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), StringResources.GetString(-1445219525), StringResources.GetString(-1445224342)) + StringResources.GetString(-1445224324) + NumberPattern + StringResources.GetString(-1445224306) + SuffixPattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), StringResources.GetString(-1445219332), StringResources.GetString(-1445219518), StringResources.GetString(-1445217276), StringResources.GetString(-1445219502), StringResources.GetString(-1445217268), StringResources.GetString(-1445217260), StringResources.GetString(-1445217249), StringResources.GetString(-1445219460)) + StringResources.GetString(-1445224293);
        }
    }

    /// <summary>
    /// Converts between integers and two-digit packed BCD bytes, one decimal digit per nibble.
    /// </summary>
    internal static class BcdConverter
    {
        public static byte ShortToBcd(short value)
        {
            return BcdConverter.IntToBcd(value);
        }

        /// <summary>
        /// Accepts 0 to 99 only, and throws for anything else. For example, 47 becomes 0x47: the
        /// tens digit 4 is shifted into the high nibble and the ones digit 7 fills the low nibble.
        /// </summary>
        public static byte IntToBcd(int value)
        {
            Guard2.EnsureInRange<int>(value, StringResources.GetString(-1445218812), 0, 99);
            int num = value / 10 << 4;
            int num2 = value % 10;
            return (byte)(num | num2);
        }

        public static short BcdToShort(byte value)
        {
            return (short)BcdToInt(value);
        }

        /// <summary>
        /// The nibbles are not validated, so a byte such as 0x3A decodes to 3 * 10 + 10 = 40
        /// instead of throwing.
        /// </summary>
        public static int BcdToInt(byte value)
        {
            int num = (value & 0xF0) >> 4;
            int num2 = value & 0xF;
            return num * 10 + num2;
        }
    }
}
