/*
 * Describes a long date-and-time value mapped to DateTime, with a fixed range from 1970-01-01 up
 * to a limit in 2262. Of and Relative obtain DateTimeLong-coded types from PlcType.Of. The default
 * is the range start, and entities are DateTimeTag instances.
 */
using System;
using PlcAccess;

namespace WelveTia.Advanced
{
    internal class PlcDateTimeLongType : PlcValueType
    {
        internal PlcDateTimeLongType(TagDefinition metadata) : base(metadata)
        {
        }

        /// <summary>
        /// AddTicks puts MaxValue 0.8547758 s past 23:47:16, since one tick is 100 ns; MinValue is
        /// also the default.
        /// </summary>
        public static readonly DateTime MaxValue = new DateTime(2262, 4, 11, 23, 47, 16).AddTicks(8547758L);
        public static readonly DateTime MinValue = new DateTime(1970, 1, 1);

        private static volatile PlcDateTimeLongType relative;
        private static readonly object relativeSync = new object();

        public static PlcDateTimeLongType Relative
        {
            get
            {
                // The getter fills the volatile field on first read under a lock, and
                // volatile makes the stored reference visible to other threads.
                if (relative == null)
                {
                    lock (relativeSync)
                    {
                        if (relative == null)
                            relative = (PlcDateTimeLongType)PlcType.Of(PlcTypeCode.DateTimeLong, typeof(DateTime));
                    }
                }
                return relative;
            }
        }

        public override object DefaultValue
        {
            get { return MinValue; }
        }

        public static PlcDateTimeLongType Of(PlcTarget identity)
        {
            return (PlcDateTimeLongType)PlcType.Of(PlcTypeCode.DateTimeLong, typeof(DateTime), identity);
        }

        public static PlcDateTimeLongType Of(PlcTarget identity, PlcIdentifier name)
        {
            return (PlcDateTimeLongType)PlcType.Of(PlcTypeCode.DateTimeLong, typeof(DateTime), identity, name);
        }

        public override IHasPlcType CreateEntity()
        {
            return new DateTimeTag(this);
        }
    }
}
