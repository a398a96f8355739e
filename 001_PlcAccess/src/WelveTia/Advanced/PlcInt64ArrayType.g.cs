using System;
using PlcAccess;


namespace WelveTia.Advanced
{
    internal class PlcInt64ArrayType : PlcArrayType
    {
        #region Constructor

        internal PlcInt64ArrayType(TagDefinition metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        public override object DefaultValue
        {
            get { return new Int64[Length]; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for relative PLC Long Signed Integer Array Type.
        /// </summary>
        /// <param name="length">Length of relative PLC Long Signed Integer Array Type to create.</param>
        /// <returns>Newly created relative PLC Long Signed Integer Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcInt64ArrayType Of(Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcInt64ArrayType)PlcType.Of(PlcTypeCode.LInt, typeof(Int64), length);
        }

        /// <summary>
        /// Factory method for absolute PLC Long Signed Integer Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC Long Signed Integer Array Type to create.</param>
        /// <param name="length">Length of absolute PLC Long Signed Integer Array Type to create.</param>
        /// <returns>Newly created absolute PLC Long Signed Integer Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcInt64ArrayType Of(PlcTarget identity, Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcInt64ArrayType)PlcType.Of(PlcTypeCode.LInt, typeof(Int64), identity, length);
        }

        /// <summary>
        /// Factory method for named absolute PLC Long Signed Integer Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC Long Signed Integer Array Type to create.</param>
        /// <param name="name">Name of absolute PLC Long Signed Integer Array Type to create.</param>
        /// <param name="length">Length of absolute PLC Long Signed Integer Array Type to create.</param>
        /// <returns>Newly created absolute PLC Long Signed Integer Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcInt64ArrayType Of(PlcTarget identity, PlcIdentifier name, Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcInt64ArrayType)PlcType.Of(PlcTypeCode.LInt, typeof(Int64), identity, name, length);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IHasPlcType CreateEntity()
        {
            return new PlcInt64Array(this);
        }

        #endregion
    }
}
