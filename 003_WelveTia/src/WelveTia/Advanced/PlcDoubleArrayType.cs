using System;



namespace WelveTia.Advanced
{
    public class PlcDoubleArrayType : PlcArrayType
    {
        #region Constructor

        internal PlcDoubleArrayType(PlcTypeDescriptor metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        public override object DefaultValue
        {
            get { return new Double[Length]; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for relative PLC Double Floating Point Array Type.
        /// </summary>
        /// <param name="length">Length of relative PLC Double Floating Point Array Type to create.</param>
        /// <returns>Newly created relative PLC Double Floating Point Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcDoubleArrayType Of(Int32 length)
        {
            ArgumentGuard.ValidateInRange<int>(length, nameof(length), 0, MaxLength);
            return (PlcDoubleArrayType)PlcType.Of(PlcTypeCode.Double, typeof(Double), length);
        }

        /// <summary>
        /// Factory method for absolute PLC Double Floating Point Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC Double Floating Point Array Type to create.</param>
        /// <param name="length">Length of absolute PLC Double Floating Point Array Type to create.</param>
        /// <returns>Newly created absolute PLC Double Floating Point Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcDoubleArrayType Of(PlcIdentity identity, Int32 length)
        {
            ArgumentGuard.ValidateInRange<int>(length, nameof(length), 0, MaxLength);
            return (PlcDoubleArrayType)PlcType.Of(PlcTypeCode.Double, typeof(Double), identity, length);
        }

        /// <summary>
        /// Factory method for named absolute PLC Double Floating Point Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC Double Floating Point Array Type to create.</param>
        /// <param name="name">Name of absolute PLC Double Floating Point Array Type to create.</param>
        /// <param name="length">Length of absolute PLC Double Floating Point Array Type to create.</param>
        /// <returns>Newly created absolute PLC Double Floating Point Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcDoubleArrayType Of(PlcIdentity identity, PlcName name, Int32 length)
        {
            ArgumentGuard.ValidateInRange<int>(length, nameof(length), 0, MaxLength);
            return (PlcDoubleArrayType)PlcType.Of(PlcTypeCode.Double, typeof(Double), identity, name, length);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IPlcEntity CreateEntity()
        {
            return new PlcDoubleArray(this);
        }

        #endregion
    }
}
