using System;



namespace WelveTia.Advanced
{
    public class PlcLRealType : PlcValueType
    {
        #region Fields

        private static PlcLRealType relative;
        private static object syncRoot = new object();

        #endregion

        #region Constructor

        internal PlcLRealType(PlcTypeDescriptor metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// Gets the relative PLC IEEE 754 Real-Format LReal Floating Point Type.
        /// </summary>
        public static PlcLRealType Relative
        {
            get
            {
                lock (PlcLRealType.syncRoot)
                {
                    if (PlcLRealType.relative == null)
                        PlcLRealType.relative = (PlcLRealType)PlcType.Of(PlcTypeCode.LReal, typeof(Double));
                }
                return PlcLRealType.relative;
            }
        }

        public override object DefaultValue
        {
            get { return 0D; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for absolute PLC IEEE 754 Real-Format LReal Floating Point Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC IEEE 754 Real-Format LReal Floating Point Type to create.</param>
        /// <returns>Newly created absolute PLC IEEE 754 Real-Format LReal Floating Point Type.</returns>
        public static PlcLRealType Of(PlcIdentity identity)
        {
            return (PlcLRealType)PlcType.Of(PlcTypeCode.LReal, typeof(Double), identity);
        }

        /// <summary>
        /// Factory method for named absolute PLC IEEE 754 Real-Format LReal Floating Point Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC IEEE 754 Real-Format LReal Floating Point Type to create.</param>
        /// <param name="name">Name of absolute PLC IEEE 754 Real-Format LReal Floating Point Type to create.</param>
        /// <returns>Newly created absolute PLC IEEE 754 Real-Format LReal Floating Point Type.</returns>
        public static PlcLRealType Of(PlcIdentity identity, PlcName name)
        {
            return (PlcLRealType)PlcType.Of(PlcTypeCode.LReal, typeof(Double), identity, name);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IPlcEntity CreateEntity()
        {
            return new PlcLReal(this);
        }

        #endregion
    }
}
