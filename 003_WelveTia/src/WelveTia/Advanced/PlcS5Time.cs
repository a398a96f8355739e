/*
 * Holds an S5TIME value as a TimeSpan from zero to 2 h 46 min 30 s and converts it to and from the
 * 16-bit CPU word. The constructors and the Value setter reject out-of-range spans and then pick
 * the time base (origin), so Origin is recomputed whenever Value changes through this class.
 * DecodeS5Time and EncodeS5Time are the static conversions: bits 12 and up carry the origin code,
 * the low 12 bits three BCD digits counting origin steps. Reads and writes go through the
 * connection and then assign Value, rerunning the check and origin selection.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Represents a S5 time with a time span value between 0 (inclusive) and 2H 46M 30S s.
    /// Internally the origin which based to calculate the time span is specified in ten times
    /// as accurate as the configured resolution, because the lowest origin is ten milliseconds.
    /// 
    /// When a value is set to an instance, the related origin setting is automatically selected.
    /// If the set time span is greater than 2H 46M 30S an exception will be thrown.
    /// 
    /// Related to http://support.automation.siemens.com/WW/llisapi.dll/csfetch/27069335/i_data_types_en-US.pdf?func=cslib.csFetch&nodeid=27069335&forwarding=true&filename=i_data_types_en-US.pdf&mimetype=application/pdf
    /// </summary>
    public class PlcS5Time : PlcValue<TimeSpan>
    {

        #region ---- Constructors ----

        /// <summary>
        /// Identity-only and type-only constructors start at MinValue, a zero span.
        /// </summary>
        public PlcS5Time(PlcIdentity identity)
            : this(identity, PlcS5Time.MinValue)
        { }

        public PlcS5Time(PlcS5TimeType type)
            : this(type, PlcS5Time.MinValue)
        { }

        public PlcS5Time(PlcIdentity identity, System.TimeSpan value)
            : this(PlcS5TimeType.Of(identity), value)
        { }

        public PlcS5Time(PlcS5TimeType type, System.TimeSpan value)
            : base(type, value)
        {
            // The base constructor has already run; an out-of-range span throws here, before an
            // origin is chosen.
            if (value < MinValue || value > MaxValue)
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1596908509));

            this.DetermineOrigin(value);
        }

        public PlcS5Time(PlcIdentity identity, PlcName name)
            : this(identity, name, PlcS5Time.MinValue)
        { }

        public PlcS5Time(PlcS5TimeType type, PlcName name)
            : this(type, name, PlcS5Time.MinValue)
        { }

        public PlcS5Time(PlcIdentity identity, PlcName name, System.TimeSpan value)
            : this(PlcS5TimeType.Of(identity), name, value)
        { }

        public PlcS5Time(PlcS5TimeType type, PlcName name, System.TimeSpan value)
            : base(type, name, value)
        {
            if (value < MinValue || value > MaxValue)
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1596908522));

            this.DetermineOrigin(value);
        }
        #endregion


        #region ---- Fields ----

        /// <summary>
        /// Copied from PlcS5TimeType so both classes share one limit: 2 h 46 min 30 s, that is 9990
        /// s or 999 steps of 10 s.
        /// </summary>
        public static readonly TimeSpan MaxValue = PlcS5TimeType.MaxValue;
        public static readonly TimeSpan MinValue = PlcS5TimeType.MinValue;
        /// <summary>
        /// Null only when DetermineOrigin finds no range for a value; reading Origin then throws
        /// InvalidOperationException from Nullable.Value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Nullable<PlcS5TimeOrigin> origin;
        #endregion

        #region ---- Properties ----

        public PlcS5TimeOrigin Origin
        {
            get { return origin.Value; }
        }

        public override TimeSpan Value
        {
            get { return base.Value; }
            set 
            {
                ArgumentGuard.ValidateNotNull(value, StringResolver.GetString(1596913034), false);
                // Validation precedes the base assignment, so a rejected span leaves both Value
                // and Origin unchanged.
                if (value < MinValue || value > MaxValue)
                    throw new ArgumentOutOfRangeException(StringResolver.GetString(1596908519));

                base.Value = value;
                this.DetermineOrigin(value);
            }
        }
        #endregion


        #region ---- Method Overrides ----

        public override bool IsValidValue(object value)
        {
            // The TimeSpan cast relies on the base check having accepted the value; the range test
            // then narrows it to MinValue through MaxValue.
            bool result = base.IsValidValue(value);
            if (result == true)
            {
                TimeSpan converted = (TimeSpan)value;
                result = (converted >= PlcS5Time.MinValue && converted <= PlcS5Time.MaxValue);
            }

            return result;
        }
        #endregion


        #region ---- Statics ----

        /// <summary>
        /// Example: for a word whose low 12 bits are 0x123, ones 3, tens 2 × 10 and hundreds 1 ×
        /// 100 give 123 steps; with the 100 ms origin that is 12300 ms. Bits 14 and 15 are masked
        /// off.
        /// </summary>
        internal static TimeSpan DecodeS5Time(UInt16 value)
        {
            UInt32 currentTimeValue = (uint)(value & 0x0FFF);
            UInt32 ones = (currentTimeValue >> 0 & 0xf) & 0xf;
            UInt32 tens = (currentTimeValue >> 4 & 0xf) * 10;
            UInt32 hundreds = (currentTimeValue >> 8 & 0xf) * 100;
            UInt32 temporaryValue = ones + tens + hundreds;
            // Origin codes outside the four enum cases fall to the default branch and decode to
            // zero.
            PlcS5TimeOrigin timeOrigin = (PlcS5TimeOrigin) (value >> 12 & 0x3);
            switch (timeOrigin) 
            {
                case PlcS5TimeOrigin.TenMilliseconds:
                    return TimeSpan.FromMilliseconds(temporaryValue * 10);
                case PlcS5TimeOrigin.OneHundredMilliseconds:
                    return TimeSpan.FromMilliseconds(temporaryValue * 100);
                case PlcS5TimeOrigin.OneSecond:
                    return TimeSpan.FromMilliseconds(temporaryValue * 1000);
                case PlcS5TimeOrigin.TenSeconds:
                    return TimeSpan.FromMilliseconds(temporaryValue * 10000);
                default:
                    return TimeSpan.Zero;
            }
        }
        
        /// <summary>
        /// Picks the first range, finest first, that contains the value, counts whole steps of that
        /// origin, then packs them as three BCD digits under the origin code.
        /// </summary>
        internal static UInt16 EncodeS5Time(TimeSpan value)
        {
            Nullable<PlcS5TimeOrigin> origin = default(Nullable<PlcS5TimeOrigin>);
            UInt16 integer = 0;
            
            // TenMilliseconds
            if (PlcS5TimeRanges.TenMilliseconds.Contains(value))
            {
                origin = PlcS5TimeOrigin.TenMilliseconds;
                
                // Determine Integer by Calculate in S7-Format (10 ms steps)
                integer = (UInt16)((double)value.TotalMilliseconds / (double)10);
                // A rest strictly above half a step rounds up, exactly half rounds down. Example:
                // 1236 ms gives 123 steps with rest 6, so 124; 1235 ms stays 123.
                var rest = value.TotalMilliseconds % 10;
                if (rest > 5d)
                {
                    integer++;
                }
            }
            
            // OneHundredMilliseconds
            else if (PlcS5TimeRanges.OneHundredMilliseconds.Contains(value))
            {
                // Reached only for spans the 10 ms range does not contain; since the ranges
                // overlap, the finest containing origin wins.
                origin = PlcS5TimeOrigin.OneHundredMilliseconds;
                
                // convert to 100 ms steps (ex. 1234 ms => internal value 12)
                integer = (UInt16)((double)value.TotalMilliseconds / (double)100);
                var rest = value.TotalMilliseconds % 100;
                if (rest > 50d)
                {
                    integer++;
                }
            }
            
            // OneSecond
            else if (PlcS5TimeRanges.OneSecond.Contains(value))
            {
                origin = PlcS5TimeOrigin.OneSecond;
                
                // convert to 1 second steps (ex. 12.3456 s => internal value 12)
                integer = (UInt16)((double)value.TotalMilliseconds / (double)1000);
                var rest = value.TotalMilliseconds % 1000;
                if (rest > 500d)
                {
                    integer++;
                }
            }
            
            // TenSeconds
            else if (PlcS5TimeRanges.TenSeconds.Contains(value))
            {
                origin = PlcS5TimeOrigin.TenSeconds;
                
                // convert to 10 second steps (ex. 123.456 s => internal value 12)
                integer = (UInt16)((double)value.TotalMilliseconds / (double)10000);
                var rest = value.TotalMilliseconds % 10000;
                if (rest > 5000d)
                {
                    integer++;
                }
            }
            
            // Error
            if (origin == null)
            {
                // No range contained the value, so origin stayed null and the value cannot be
                // encoded.
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1596908540));
            }

            // Integer convert Decimal -> Bcd
            // => replace 0x0F00 etc
            UInt16 cleansed = 0;
            // Decimal to BCD, example 123 steps: hundreds 1 gives 0x100, the remaining 23 gives
            // tens 2 as 0x020, the remaining 3 is ORed in, giving 0x123.
            int hundreds = integer / 100;
            cleansed = (UInt16)(hundreds << 8);
            integer -= (UInt16)((hundreds * 100));
            int tens = integer / 10;
            cleansed |= (ushort)(tens << 4);
            integer -= (UInt16)((tens * 10));
            cleansed |= integer;
            
            // The origin code, kept to four bits, goes into the top nibble above the three BCD
            // digits.
            UInt16 result = (UInt16)(((uint)origin.Value & 0xf) << 12 | cleansed);
            return result;
        }

        protected override System.TimeSpan GetValueCore(PlcDeviceConnection connection)
        {
            // Assigning through the Value setter range-checks the read span and refreshes Origin.
            this.Value = connection.ReadS5Time((PlcS5TimeType)this.Type);
            return this.Value;
        }

        protected override IPlcValue RelocateCore(PlcAddress address)
        {
            // The copy is built at the new address with the same name and value.
            return new PlcS5Time(address, this.Name, this.Value);
        }

        protected override void SetValueCore(PlcDeviceConnection connection, System.TimeSpan value)
        {
            // The CPU is written first; if the write throws, the local Value and Origin stay as
            // they were.
            connection.WriteS5Time((PlcS5TimeType)this.Type, value);
            this.Value = value;
        }

        /// <summary>
        /// Ranges are tested finest first, so a span in several overlapping ranges takes the finest
        /// origin. Example: 150 s exceeds the 10 ms range (9990 ms) and the 100 ms range (99.9 s)
        /// and lands in the 1 s range.
        /// </summary>
        private void DetermineOrigin(System.TimeSpan value)
        {
            // values below the smallest range use the finest origin
            if (value < PlcS5TimeRanges.TenMilliseconds.Start)
            {
                origin = PlcS5TimeOrigin.TenMilliseconds;
            }
            else if (PlcS5TimeRanges.TenMilliseconds.Contains(value))
            {
                origin = PlcS5TimeOrigin.TenMilliseconds;
            }
            else if (PlcS5TimeRanges.OneHundredMilliseconds.Contains(value))
            {
                origin = PlcS5TimeOrigin.OneHundredMilliseconds;
            }
            else if (PlcS5TimeRanges.OneSecond.Contains(value))
            {
                origin = PlcS5TimeOrigin.OneSecond;
            }
            else if (PlcS5TimeRanges.TenSeconds.Contains(value))
            {
                origin = PlcS5TimeOrigin.TenSeconds;
            }
            // for out of range 
            else
            {
                // Out-of-range spans leave origin null; the constructors and the setter reject
                // those before calling here.
                origin = default(Nullable<PlcS5TimeOrigin>);
            }
        }
        #endregion
    }
}
