/*
 * Describes a date-and-time value limited to 1990-01-01 through 2089-12-31 23:59:59.999. Types
 * come from PlcType.Of with the DateTime code, and Relative caches an untargeted one under a lock.
 * The default value is the range start, and entities are PlcDateTimeVariable instances.
 */
using System;
using PlcAccess;

namespace WelveTia.Advanced
{
    internal class PlcDateTimeType : PlcValueType
    {
        internal PlcDateTimeType(TagDefinition metadata) : base(metadata)
        {
        }

        /// <summary>
        /// The bound carries milliseconds, so 23:59:59.999 is the last instant accepted by this
        /// range.
        /// </summary>
        public static readonly DateTime MaxValue = new DateTime(2089, 12, 31, 23, 59, 59, 999);
        public static readonly DateTime MinValue = new DateTime(1990, 1, 1);

        private static PlcDateTimeType relative;
        private static object syncRoot = new object();

        public static PlcDateTimeType Relative
        {
            get
            {
                lock (syncRoot)
                    if (relative == null)
                        relative = (PlcDateTimeType)PlcType.Of(PlcTypeCode.DateTime, typeof(DateTime));
                return relative;
            }
        }

        public override object DefaultValue
        {
            // The default is the lower bound, 1990-01-01 00:00, rather than DateTime.MinValue.
            get { return MinValue; }
        }

        public static PlcDateTimeType Of(PlcTarget identity)
        {
            return (PlcDateTimeType)PlcType.Of(PlcTypeCode.DateTime, typeof(DateTime), identity);
        }

        public static PlcDateTimeType Of(PlcTarget identity, PlcIdentifier name)
        {
            return (PlcDateTimeType)PlcType.Of(PlcTypeCode.DateTime, typeof(DateTime), identity, name);
        }

        public override IHasPlcType CreateEntity()
        {
            return new PlcDateTimeVariable(this);
        }
    }
}
