using System;



namespace WelveTia.Advanced
{
    public class PlcDoubleType : PlcValueType
    {
        #region Fields

        private static PlcDoubleType relative;
        private static object syncRoot = new object();

        #endregion

        #region Constructor

        internal PlcDoubleType(PlcTypeDescriptor metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// Gets the relative PLC IEEE 754 Double Floating Point Type.
        /// </summary>
        public static PlcDoubleType Relative
        {
            get
            {
                lock (PlcDoubleType.syncRoot)
                {
                    if (PlcDoubleType.relative == null)
                        PlcDoubleType.relative = (PlcDoubleType)PlcType.Of(PlcTypeCode.Double, typeof(Double));
                }
                return PlcDoubleType.relative;
            }
        }

        public override object DefaultValue
        {
            get { return 0D; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for absolute PLC IEEE 754 Double Floating Point Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC IEEE 754 Double Floating Point Type to create.</param>
        /// <returns>Newly created absolute PLC IEEE 754 Double Floating Point Type.</returns>
        public static PlcDoubleType Of(PlcIdentity identity)
        {
            return (PlcDoubleType)PlcType.Of(PlcTypeCode.Double, typeof(Double), identity);
        }

        /// <summary>
        /// Factory method for named absolute PLC IEEE 754 Double Floating Point Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC IEEE 754 Double Floating Point Type to create.</param>
        /// <param name="name">Name of absolute PLC IEEE 754 Double Floating Point Type to create.</param>
        /// <returns>Newly created absolute PLC IEEE 754 Double Floating Point Type.</returns>
        public static PlcDoubleType Of(PlcIdentity identity, PlcName name)
        {
            return (PlcDoubleType)PlcType.Of(PlcTypeCode.Double, typeof(Double), identity, name);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IPlcEntity CreateEntity()
        {
            return new PlcDouble(this);
        }

        #endregion
    }
}
