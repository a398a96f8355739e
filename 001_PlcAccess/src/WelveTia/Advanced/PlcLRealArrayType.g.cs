using System;
using PlcAccess;


namespace WelveTia.Advanced
{
    internal class PlcLRealArrayType : PlcArrayType
    {
        #region Constructor

        internal PlcLRealArrayType(TagDefinition metadata)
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
        /// Factory method for relative PLC IEEE 754 Double Floating Point Array Type.
        /// </summary>
        /// <param name="length">Length of relative PLC IEEE 754 Double Floating Point Array Type to create.</param>
        /// <returns>Newly created relative PLC IEEE 754 Double Floating Point Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcLRealArrayType Of(Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcLRealArrayType)PlcType.Of(PlcTypeCode.LReal, typeof(Double), length);
        }

        /// <summary>
        /// Factory method for absolute PLC IEEE 754 Double Floating Point Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC IEEE 754 Double Floating Point Array Type to create.</param>
        /// <param name="length">Length of absolute PLC IEEE 754 Double Floating Point Array Type to create.</param>
        /// <returns>Newly created absolute PLC IEEE 754 Double Floating Point Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcLRealArrayType Of(PlcTarget identity, Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcLRealArrayType)PlcType.Of(PlcTypeCode.LReal, typeof(Double), identity, length);
        }

        /// <summary>
        /// Factory method for named absolute PLC IEEE 754 Double Floating Point Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC IEEE 754 Double Floating Point Array Type to create.</param>
        /// <param name="name">Name of absolute PLC IEEE 754 Double Floating Point Array Type to create.</param>
        /// <param name="length">Length of absolute PLC IEEE 754 Double Floating Point Array Type to create.</param>
        /// <returns>Newly created absolute PLC IEEE 754 Double Floating Point Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcLRealArrayType Of(PlcTarget identity, PlcIdentifier name, Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcLRealArrayType)PlcType.Of(PlcTypeCode.LReal, typeof(Double), identity, name, length);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IHasPlcType CreateEntity()
        {
            return new LRealArray(this);
        }

        #endregion
    }
}
