/*
 * Defines the S7 real type: a shared relative instance, typed instances for an identity, a Single
 * zero default, and creation of PlcReal values bound to this type.
 */
using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Contains the type definition of the S7 data type 'real'.
    /// </summary>
    public class PlcRealType : PlcValueType
    {
        #region ---- Constructors ----

        internal PlcRealType(PlcTypeDescriptor descriptor)
            : base(descriptor)
        { }
        #endregion

        #region ---- Fields ----

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static PlcRealType relative;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static object syncLock = new object();
        #endregion

        #region ---- Properties ----

        /// <summary>
        /// Created lazily on first read and then reused; the lock keeps concurrent first readers
        /// from building two instances.
        /// </summary>
        public static PlcRealType Relative
        {
            get
            {
                lock (syncLock)
                {
                    if (relative == null)
                        relative = (PlcRealType)PlcType.Of(PlcTypeCode.Real, typeof(Single));
                }

                return relative;
            }
        }

        /// <summary>
        /// A Single zero, the same default PlcRealInfo uses for its initial value.
        /// </summary>
        public override object DefaultValue
        {
            get { return 0f; }
        }
        #endregion 


        #region ---- Methods ----

        public static PlcRealType Of(PlcIdentity identity)
        {
            // Resolves to the inherited PlcType.Of overload with the real type code and Single as
            // value type; the result is cast to this class.
            var type = (PlcRealType)PlcRealType.Of(PlcTypeCode.Real, typeof(Single), identity);
            return (PlcRealType)type;
        }

        public static PlcRealType Of(PlcIdentity identity, PlcName name)
        {
            var type = (PlcRealType)PlcRealType.Of(PlcTypeCode.Real, typeof(Single), identity, name);
            return (PlcRealType)type;
        }

        /// <summary>
        /// Returns a <see cref="IPlcEntity"/> that represents the S7 data type.
        /// </summary>
        public override IPlcEntity CreateEntity()
        {
            return new PlcReal(this);
        }
        #endregion
    }
}
