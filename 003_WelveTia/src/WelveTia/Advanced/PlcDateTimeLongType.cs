/*
 * Describes the long date-and-time value type: it supplies the bounds, a default of MinValue, and
 * instances obtained from PlcType.Of with the DateTimeLong code, either one shared instance
 * through Relative or one per identity and name. CreateEntity builds a PlcDateTimeLong bound to
 * this type.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    public class PlcDateTimeLongType : PlcValueType
    {
        internal PlcDateTimeLongType(PlcTypeDescriptor typeInfoOrType) : base(typeInfoOrType) { }
        
        /// <summary>
        /// The bounds span a signed 64-bit nanosecond count from 1970-01-01:
        /// 9,223,372,036,854,775,807 ns ends at 23:47:16.854775807, cut to the 100 ns tick
        /// resolution as .8547758.
        /// </summary>
        public static readonly DateTime MaxValue = new DateTime(2262, 4, 11, 23, 47, 16, 854).AddTicks(7758);
        public static readonly DateTime MinValue = new DateTime(1970, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static volatile PlcDateTimeLongType relative;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static object locker = new object();
        public static PlcDateTimeLongType Relative
        {
            get
            {
                // The lock serializes the first lookup, so only one thread calls PlcType.Of.
                // Volatile makes the stored reference visible to other threads.
                lock (locker)
                {
                    if (relative == null)
                    {
                        relative = (PlcDateTimeLongType)PlcType.Of(PlcTypeCode.DateTimeLong, typeof(DateTime));
                    }
                }
                return relative;
            }
        }

        public override object DefaultValue => MinValue;

        /// <summary>
        /// Unlike Relative, nothing is stored here; each call asks PlcType.Of for the type bound to
        /// the given identity and, in the second overload, the name.
        /// </summary>
        public static PlcDateTimeLongType Of(PlcIdentity identity)
        {
            return (PlcDateTimeLongType)PlcType.Of(PlcTypeCode.DateTimeLong, typeof(DateTime), identity);
        }
        public static PlcDateTimeLongType Of(PlcIdentity identity, PlcName name)
        {
            return (PlcDateTimeLongType)PlcType.Of(PlcTypeCode.DateTimeLong, typeof(DateTime), identity, name);
        }

        public override IPlcEntity CreateEntity() => new PlcDateTimeLong(this);
    }
}
