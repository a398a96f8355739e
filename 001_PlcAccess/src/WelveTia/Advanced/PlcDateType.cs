/*
 * Describes a date-only value mapped to DateTime and ranging from 1990-01-01 to 2168-12-31. Of and
 * the cached Relative instance come from PlcType.Of with the Date code. The default is the lower
 * bound, and CreateEntity returns a PlcEpoch tied to the type.
 */
using System;
using PlcAccess;

namespace WelveTia.Advanced
{
    internal class PlcDateType : PlcValueType
    {
        internal PlcDateType(TagDefinition metadata) : base(metadata)
        {
        }

        /// <summary>
        /// Both bounds are at midnight, so the last valid date is 2168-12-31 and its time part is
        /// zero.
        /// </summary>
        public static readonly DateTime MaxValue = new DateTime(2168, 12, 31);
        public static readonly DateTime MinValue = new DateTime(1990, 1, 1);

        private static PlcDateType relative;
        private static object syncRoot = new object();

        public static PlcDateType Relative
        {
            get
            {
                // The lock lets a single untargeted Date type be built on first use and then
                // returned to every caller.
                lock (syncRoot)
                    if (relative == null)
                        relative = (PlcDateType)PlcType.Of(PlcTypeCode.Date, typeof(DateTime));
                return relative;
            }
        }

        public override object DefaultValue
        {
            get { return MinValue; }
        }

        public static PlcDateType Of(PlcTarget identity)
        {
            return (PlcDateType)PlcType.Of(PlcTypeCode.Date, typeof(DateTime), identity);
        }

        public static PlcDateType Of(PlcTarget identity, PlcIdentifier name)
        {
            return (PlcDateType)PlcType.Of(PlcTypeCode.Date, typeof(DateTime), identity, name);
        }

        public override IHasPlcType CreateEntity()
        {
            return new PlcEpoch(this);
        }
    }
}
