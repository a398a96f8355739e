using System;
using PlcAccess;


namespace WelveTia.Advanced
{
    internal class PlcInt16Type : PlcValueType
    {
        #region Fields

        private static PlcInt16Type relative;
        private static object syncRoot = new object();

        #endregion

        #region Constructor

        internal PlcInt16Type(TagDefinition metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// Gets the relative PLC 16-Bit Signed Integer Type.
        /// </summary>
        public static PlcInt16Type Relative
        {
            get
            {
                lock (PlcInt16Type.syncRoot)
                {
                    if (PlcInt16Type.relative == null)
                        PlcInt16Type.relative = (PlcInt16Type)PlcType.Of(PlcTypeCode.Int, typeof(Int16));
                }
                return PlcInt16Type.relative;
            }
        }

        public override object DefaultValue
        {
            get { return (Int16)0; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for absolute PLC 16-Bit Signed Integer Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC 16-Bit Signed Integer Type to create.</param>
        /// <returns>Newly created absolute PLC 16-Bit Signed Integer Type.</returns>
        public static PlcInt16Type Of(PlcTarget identity)
        {
            return (PlcInt16Type)PlcType.Of(PlcTypeCode.Int, typeof(Int16), identity);
        }

        /// <summary>
        /// Factory method for named absolute PLC 16-Bit Signed Integer Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC 16-Bit Signed Integer Type to create.</param>
        /// <param name="name">Name of absolute PLC 16-Bit Signed Integer Type to create.</param>
        /// <returns>Newly created absolute PLC 16-Bit Signed Integer Type.</returns>
        public static PlcInt16Type Of(PlcTarget identity, PlcIdentifier name)
        {
            return (PlcInt16Type)PlcType.Of(PlcTypeCode.Int, typeof(Int16), identity, name);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IHasPlcType CreateEntity()
        {
            return new Int16Tag(this);
        }

        #endregion
    }
}
