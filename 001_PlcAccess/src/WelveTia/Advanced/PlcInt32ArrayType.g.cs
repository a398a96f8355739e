using System;
using PlcAccess;


namespace WelveTia.Advanced
{
    internal class PlcInt32ArrayType : PlcArrayType
    {
        #region Constructor

        internal PlcInt32ArrayType(TagDefinition metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        public override object DefaultValue
        {
            get { return new Int32[Length]; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for relative PLC Double Signed Integer Array Type.
        /// </summary>
        /// <param name="length">Length of relative PLC Double Signed Integer Array Type to create.</param>
        /// <returns>Newly created relative PLC Double Signed Integer Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcInt32ArrayType Of(Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcInt32ArrayType)PlcType.Of(PlcTypeCode.DInt, typeof(Int32), length);
        }

        /// <summary>
        /// Factory method for absolute PLC Double Signed Integer Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC Double Signed Integer Array Type to create.</param>
        /// <param name="length">Length of absolute PLC Double Signed Integer Array Type to create.</param>
        /// <returns>Newly created absolute PLC Double Signed Integer Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcInt32ArrayType Of(PlcTarget identity, Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcInt32ArrayType)PlcType.Of(PlcTypeCode.DInt, typeof(Int32), identity, length);
        }

        /// <summary>
        /// Factory method for named absolute PLC Double Signed Integer Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC Double Signed Integer Array Type to create.</param>
        /// <param name="name">Name of absolute PLC Double Signed Integer Array Type to create.</param>
        /// <param name="length">Length of absolute PLC Double Signed Integer Array Type to create.</param>
        /// <returns>Newly created absolute PLC Double Signed Integer Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcInt32ArrayType Of(PlcTarget identity, PlcIdentifier name, Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcInt32ArrayType)PlcType.Of(PlcTypeCode.DInt, typeof(Int32), identity, name, length);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IHasPlcType CreateEntity()
        {
            return new PlcInt32Array(this);
        }

        #endregion
    }
}
