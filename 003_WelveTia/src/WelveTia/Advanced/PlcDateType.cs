/*
 * Describes the date-only value type, whose bounds are midnight on 1990-01-01 and midnight on
 * 2168-12-31, with MinValue as the default. Instances come from PlcType.Of with the Date code,
 * shared through Relative or per identity and name, and CreateEntity builds a PlcDate.
 */
using System;
using System.Diagnostics;
namespace WelveTia.Advanced
{
    public class PlcDateType : PlcValueType
    {
        internal PlcDateType(PlcTypeDescriptor typeInfoOrType) : base(typeInfoOrType) { }
        
        /// <summary>
        /// Both bounds are at midnight, so a later time on 2168-12-31 compares above MaxValue.
        /// </summary>
        public static readonly DateTime MaxValue = new DateTime(2168, 12, 31, 0, 0, 0, 0, DateTimeKind.Unspecified);
        public static readonly DateTime MinValue = new DateTime(1990, 1, 1, 0, 0, 0, 0, DateTimeKind.Unspecified);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcDateType relative;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static object locker = new object();

        public static PlcDateType Relative
        {
            get
            {
                // Resolved under the lock on first use and then kept; the cast expects PlcType.Of
                // to return a PlcDateType for the Date code.
                lock (locker)
                {
                    if (relative == null)
                    {
                        relative = (PlcDateType)PlcType.Of(PlcTypeCode.Date, typeof(DateTime));
                    }
                }
                return relative;
            }
        }

        public override object DefaultValue => MinValue;
        
        public static PlcDateType Of(PlcIdentity identity)
        {
            return (PlcDateType)PlcType.Of(PlcTypeCode.Date, typeof(DateTime), identity);
        }
        public static PlcDateType Of(PlcIdentity identity, PlcName name)
        {
            return (PlcDateType)PlcType.Of(PlcTypeCode.Date, typeof(DateTime), identity, name);
        }

        public override IPlcEntity CreateEntity() => new PlcDate(this);
    }
}
