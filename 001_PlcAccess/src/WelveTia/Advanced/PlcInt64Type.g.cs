using System;
using PlcAccess;


namespace WelveTia.Advanced
{
    internal class PlcInt64Type : PlcValueType
    {
        #region Fields

        private static PlcInt64Type relative;
        private static object syncRoot = new object();

        #endregion

        #region Constructor

        internal PlcInt64Type(TagDefinition metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// Gets the relative PLC 64-Bit Signed Integer Type.
        /// </summary>
        public static PlcInt64Type Relative
        {
            get
            {
                lock (PlcInt64Type.syncRoot)
                {
                    if (PlcInt64Type.relative == null)
                        PlcInt64Type.relative = (PlcInt64Type)PlcType.Of(PlcTypeCode.LInt, typeof(Int64));
                }
                return PlcInt64Type.relative;
            }
        }

        public override object DefaultValue
        {
            get { return 0L; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for absolute PLC 64-Bit Signed Integer Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC 64-Bit Signed Integer Type to create.</param>
        /// <returns>Newly created absolute PLC 64-Bit Signed Integer Type.</returns>
        public static PlcInt64Type Of(PlcTarget identity)
        {
            return (PlcInt64Type)PlcType.Of(PlcTypeCode.LInt, typeof(Int64), identity);
        }

        /// <summary>
        /// Factory method for named absolute PLC 64-Bit Signed Integer Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC 64-Bit Signed Integer Type to create.</param>
        /// <param name="name">Name of absolute PLC 64-Bit Signed Integer Type to create.</param>
        /// <returns>Newly created absolute PLC 64-Bit Signed Integer Type.</returns>
        public static PlcInt64Type Of(PlcTarget identity, PlcIdentifier name)
        {
            return (PlcInt64Type)PlcType.Of(PlcTypeCode.LInt, typeof(Int64), identity, name);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IHasPlcType CreateEntity()
        {
            return new PlcInt64Tag(this);
        }

        #endregion
    }
}
