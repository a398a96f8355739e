using System;
using PlcAccess;


namespace WelveTia.Advanced
{
    internal class PlcInt32Type : PlcValueType
    {
        #region Fields

        private static PlcInt32Type relative;
        private static object syncRoot = new object();

        #endregion

        #region Constructor

        internal PlcInt32Type(TagDefinition metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        /// <summary>
        /// Gets the relative PLC 32-Bit Signed Integer Type.
        /// </summary>
        public static PlcInt32Type Relative
        {
            get
            {
                lock (PlcInt32Type.syncRoot)
                {
                    if (PlcInt32Type.relative == null)
                        PlcInt32Type.relative = (PlcInt32Type)PlcType.Of(PlcTypeCode.DInt, typeof(Int32));
                }
                return PlcInt32Type.relative;
            }
        }

        public override object DefaultValue
        {
            get { return 0; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for absolute PLC 32-Bit Signed Integer Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC 32-Bit Signed Integer Type to create.</param>
        /// <returns>Newly created absolute PLC 32-Bit Signed Integer Type.</returns>
        public static PlcInt32Type Of(PlcTarget identity)
        {
            return (PlcInt32Type)PlcType.Of(PlcTypeCode.DInt, typeof(Int32), identity);
        }

        /// <summary>
        /// Factory method for named absolute PLC 32-Bit Signed Integer Type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC 32-Bit Signed Integer Type to create.</param>
        /// <param name="name">Name of absolute PLC 32-Bit Signed Integer Type to create.</param>
        /// <returns>Newly created absolute PLC 32-Bit Signed Integer Type.</returns>
        public static PlcInt32Type Of(PlcTarget identity, PlcIdentifier name)
        {
            return (PlcInt32Type)PlcType.Of(PlcTypeCode.DInt, typeof(Int32), identity, name);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IHasPlcType CreateEntity()
        {
            return new Int32Variable(this);
        }

        #endregion
    }
}
