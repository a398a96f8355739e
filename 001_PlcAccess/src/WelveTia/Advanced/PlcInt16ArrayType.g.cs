using System;
using PlcAccess;


namespace WelveTia.Advanced
{
    internal class PlcInt16ArrayType : PlcArrayType
    {
        #region Constructor

        internal PlcInt16ArrayType(TagDefinition metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        public override object DefaultValue
        {
            get { return new Int16[Length]; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for relative PLC Signed Integer Array Type.
        /// </summary>
        /// <param name="length">Length of relative PLC Signed Integer Array Type to create.</param>
        /// <returns>Newly created relative PLC Signed Integer Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcInt16ArrayType Of(Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcInt16ArrayType)PlcType.Of(PlcTypeCode.Int, typeof(Int16), length);
        }

        /// <summary>
        /// Factory method for absolute PLC Signed Integer Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC Signed Integer Array Type to create.</param>
        /// <param name="length">Length of absolute PLC Signed Integer Array Type to create.</param>
        /// <returns>Newly created absolute PLC Signed Integer Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcInt16ArrayType Of(PlcTarget identity, Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcInt16ArrayType)PlcType.Of(PlcTypeCode.Int, typeof(Int16), identity, length);
        }

        /// <summary>
        /// Factory method for named absolute PLC Signed Integer Array Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC Signed Integer Array Type to create.</param>
        /// <param name="name">Name of absolute PLC Signed Integer Array Type to create.</param>
        /// <param name="length">Length of absolute PLC Signed Integer Array Type to create.</param>
        /// <returns>Newly created absolute PLC Signed Integer Array Type.</returns>
        /// <exception cref="ArgumentException">If specified length is out of range.</exception>
        public static PlcInt16ArrayType Of(PlcTarget identity, PlcIdentifier name, Int32 length)
        {
            Guard2.EnsureInRange(length, nameof(length), 0, MaxLength);
            return (PlcInt16ArrayType)PlcType.Of(PlcTypeCode.Int, typeof(Int16), identity, name, length);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IHasPlcType CreateEntity()
        {
            return new Int16ArrayTag(this);
        }

        #endregion
    }
}
