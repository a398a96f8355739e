/*
 * Defines the S7 S5TIME type with TimeSpan values: its limits, a shared relative instance, typed
 * instances for an identity, and creation of PlcS5Time values bound to this type.
 */
using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Contains the type definition of the S7 data type 's5time'.
    /// </summary>
    public class PlcS5TimeType : PlcValueType
    {
        #region ---- Constructors ----

        internal PlcS5TimeType(PlcTypeDescriptor descriptor)
            : base(descriptor)
        { }
        #endregion

        #region ---- Fields ----

        /// <summary>
        /// 2 h 46 min 30 s equals 9990 s, the 999 BCD steps of the coarsest 10 s origin.
        /// </summary>
        public static readonly TimeSpan MaxValue = new TimeSpan(0, 2, 46, 30, 0);
        public static readonly TimeSpan MinValue = new TimeSpan(0, 0, 0, 0, 0);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcS5TimeType relative;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static object syncLock = new object();
        #endregion

        #region ---- Properties ----

        public static PlcS5TimeType Relative
        {
            get
            {
                // Built lazily on first read and reused after; the lock keeps concurrent first
                // readers from creating two instances.
                lock (syncLock)
                {
                    if (relative == null)
                        relative = (PlcS5TimeType)PlcType.Of(PlcTypeCode.S5Time, typeof(TimeSpan));
                }

                return relative;
            }
        }

        public override object DefaultValue
        {
            // A boxed zero span, the same value MinValue holds.
            get { return MinValue; }
        }
        #endregion

        #region ---- Methods ----

        public static PlcS5TimeType Of(PlcIdentity identity)
        {
            // Calls the PlcType.Of overload inherited through this class with the S5TIME code and
            // TimeSpan, then casts the result.
            var type = (PlcS5TimeType)PlcS5TimeType.Of(PlcTypeCode.S5Time, typeof(TimeSpan), identity);
            return (PlcS5TimeType)type;
        }

        public static PlcS5TimeType Of(PlcIdentity identity, PlcName name)
        {
            var type = (PlcS5TimeType)PlcS5TimeType.Of(PlcTypeCode.S5Time, typeof(TimeSpan), identity, name);
            return (PlcS5TimeType)type;
        }

        /// <summary>
        /// Returns a <see cref="IPlcEntity"/> that represents the S7 data type.
        /// </summary>
        public override IPlcEntity CreateEntity()
        {
            return new PlcS5Time(this);
        }
        #endregion
    }
}
