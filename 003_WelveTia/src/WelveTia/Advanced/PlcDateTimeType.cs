/*
 * Describes the date-and-time value type, with bounds from 1990-01-01 through 2089-12-31
 * 23:59:59.999 and MinValue as the default. Instances come from PlcType.Of with the DateTime code,
 * either shared through Relative or per identity and name, and CreateEntity builds a PlcDateTime
 * bound to the type.
 */
using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    public class PlcDateTimeType : PlcValueType
    {
        internal PlcDateTimeType(PlcTypeDescriptor typeInfoOrType) : base(typeInfoOrType) { }

        public static readonly DateTime MaxValue = new DateTime(2089, 12, 31, 23, 59, 59, 999, DateTimeKind.Unspecified);
        public static readonly DateTime MinValue = new DateTime(1990, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcDateTimeType relative;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static object locker = new object();

        public static PlcDateTimeType Relative
        {
            get
            {
                // The first call resolves the type under the lock, so concurrent first callers end
                // up sharing one instance; later calls return the stored reference.
                lock (locker)
                {
                    if (relative == null)
                    {
                        relative = (PlcDateTimeType)PlcType.Of(PlcTypeCode.DateTime, typeof(DateTime));
                    }
                }
                return relative;
            }
        }

        public override object DefaultValue => MinValue;

        /// <summary>
        /// Each call goes back to PlcType.Of with the identity, and with the name in the second
        /// overload, instead of reusing Relative.
        /// </summary>
        public static PlcDateTimeType Of(PlcIdentity identity)
        {
            return (PlcDateTimeType)PlcType.Of(PlcTypeCode.DateTime, typeof(DateTime), identity);
        }
        public static PlcDateTimeType Of(PlcIdentity identity, PlcName name)
        {
            return (PlcDateTimeType)PlcType.Of(PlcTypeCode.DateTime, typeof(DateTime), identity, name);
        }

        public override IPlcEntity CreateEntity() => new PlcDateTime(this);
    }
}
