/*
 * Holds a TimeSpan tag whose value must stay within the inclusive range
 * PlcTimeOfDayType.MinValue..MaxValue. Constructors without a value use the minimum. Every
 * constructor that takes a value, the Value setter and IsValidValue all enforce the range. Device
 * reads and writes go through ReadTimeOfDay and WriteTimeOfDay on the connection and keep Value in
 * step with the device.
 */
using System;
using System.Diagnostics;
using WelveTia.Advanced;
using PlcTimeOfDayType = WelveTia.Advanced.PlcTimeOfDayType;
namespace PlcAccess
{
    internal sealed class TimeOfDayTag : PlcVariable<TimeSpan>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TimeSpan MaxTimeOfDay = PlcTimeOfDayType.MaxValue;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly TimeSpan MinTimeOfDay = PlcTimeOfDayType.MinValue;
        public TimeOfDayTag(PlcTarget target)
        : this(target, TimeOfDayTag.MinTimeOfDay)
        {
        }
        public TimeOfDayTag(PlcTimeOfDayType type)
        : this(type, TimeOfDayTag.MinTimeOfDay)
        {
        }
        public TimeOfDayTag(PlcTarget target, TimeSpan value)
        : this(PlcTimeOfDayType.Of(target), value)
        {
        }
        public TimeOfDayTag(PlcTimeOfDayType type, TimeSpan value)
        : base(type, value)
        {
            // The base constructor runs first; an out-of-range value then throws here. Both bounds
            // are inclusive, so MaxTimeOfDay itself is accepted.
            if (value < TimeOfDayTag.MinTimeOfDay || value > TimeOfDayTag.MaxTimeOfDay)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445220539));
            }
        }
        public TimeOfDayTag(PlcTarget target, PlcIdentifier name)
        : this(target, name, TimeOfDayTag.MinTimeOfDay)
        {
        }
        public TimeOfDayTag(PlcTimeOfDayType type, PlcIdentifier name)
        : this(type, name, TimeOfDayTag.MinTimeOfDay)
        {
        }
        public TimeOfDayTag(PlcTarget target, PlcIdentifier name, TimeSpan value)
        : this(PlcTimeOfDayType.Of(target), name, value)
        {
        }
        public TimeOfDayTag(PlcTimeOfDayType type, PlcIdentifier name, TimeSpan value)
        : base(type, name, value)
        {
            if (value < TimeOfDayTag.MinTimeOfDay || value > TimeOfDayTag.MaxTimeOfDay)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445220530));
            }
        }
        public override TimeSpan Value
        {
            get
            {
                return base.Value;
            }
            set
            {
                Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
                // This is the same inclusive range check as in the constructors, applied on every
                // assignment, including those from ReadFromDevice.
                if (value < MinTimeOfDay || value > MaxTimeOfDay)
                {
                    throw new ArgumentOutOfRangeException(StringResources.GetString(-1445220525));
                }
                base.Value = value;
            }
        }
        public override bool IsValidValue(object value)
        {
            // The cast to TimeSpan relies on the base check having accepted the value first; a
            // rejected value skips the range test.
            bool flag = base.IsValidValue(value);
            if (flag)
            {
                TimeSpan timeSpan = (TimeSpan)value;
                flag = (timeSpan >= MinTimeOfDay && timeSpan <= TimeOfDayTag.MaxTimeOfDay);
            }
            return flag;
        }
        protected override TimeSpan ReadFromDevice(WelveTia.Advanced.PlcDeviceConnection connection)
        {
            // The device value goes through the setter, so a value outside the range throws
            // instead of being stored.
            Value = connection.ReadTimeOfDay((PlcTimeOfDayType)Type);
            return Value;
        }
        protected override IPlcValue CreateRelocated(PlcAddress address)
        {
            // The address is cast to PlcTarget, and the copy keeps this tag's name and current
            // value.
            return new TimeOfDayTag((PlcTarget)address, Name, Value);
        }
        protected override void WriteToDevice(global::WelveTia.Advanced.PlcDeviceConnection connection, TimeSpan value)
        {
            connection.WriteTimeOfDay((PlcTimeOfDayType)Type, value);
            // Value is updated only after the write returns, so a write that throws leaves the old
            // value in place.
            Value = value;
        }
    }
}
