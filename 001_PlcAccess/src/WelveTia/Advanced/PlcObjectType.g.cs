using System.Collections.Generic;
using PlcAccess;


namespace WelveTia.Advanced
{
    internal class PlcObjectType : PlcType
    {
        #region Constructor

        internal PlcObjectType(TagDefinition metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        public override object DefaultValue
        {
            get
            {
                if (this.FrameworkType == typeof(DynamicPlcObject))
                    return new DynamicPlcObject();
                else
                    return base.DefaultValue;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Factory method for relative PLC structure type.
        /// </summary>
        /// <param name="layout">Layout of relative PLC structure to create.</param>
        /// <param name="members">Members of relative PLC structure to create. </param>
        /// <returns>Newly created relative PLC structure type.</returns>
        public static PlcObjectType Of(AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            return (PlcObjectType)PlcType.Of(PlcTypeCode.Object, typeof(DynamicPlcObject), layout, members);
        }

        /// <summary>
        /// Factory method for relative PLC structure type.
        /// </summary>
        /// <param name="layout">Layout of relative PLC structure to create.</param>
        /// <param name="members">Members of relative PLC structure to create. </param>
        /// <returns>Newly created relative PLC structure type.</returns>
        public static PlcObjectType Of(AddressAllocator layout, params IPlcMember[] members)
        {
            return PlcObjectType.Of(layout, (IEnumerable<IPlcMember>)members);
        }

        /// <summary>
        /// Factory method for absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcTarget identity, AddressAllocator layout)
        {
            return PlcObjectType.Of(identity, layout, new IPlcMember[0]);
        }

        /// <summary>
        /// Factory method for absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <param name="members">Members of absolute PLC structure to create. </param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcTarget identity, AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            return (PlcObjectType)PlcType.Of(PlcTypeCode.Object, typeof(DynamicPlcObject), identity, layout, members);
        }

        /// <summary>
        /// Factory method for absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <param name="members">Members of absolute PLC structure to create. </param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcTarget identity, AddressAllocator layout, params IPlcMember[] members)
        {
            return PlcObjectType.Of(identity, layout, (IEnumerable<IPlcMember>)members);
        }

        /// <summary>
        /// Factory method for named absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="name">Name of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <param name="members">Members of absolute PLC structure to create. </param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcTarget identity, PlcIdentifier name, AddressAllocator layout, IEnumerable<IPlcMember> members)
        {
            return (PlcObjectType)PlcType.Of(PlcTypeCode.Object, typeof(DynamicPlcObject), identity, name, layout, members);
        }

        /// <summary>
        /// Factory method for named absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="name">Name of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <param name="members">Members of absolute PLC structure to create. </param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcTarget identity, PlcIdentifier name, AddressAllocator layout, params IPlcMember[] members)
        {
            return PlcObjectType.Of(identity, name, layout, (IEnumerable<IPlcMember>)members);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IHasPlcType CreateEntity()
        {
            return new DynamicPlcObject(this);
        }

        #endregion
    }
}
