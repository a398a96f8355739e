using System.Collections.Generic;



namespace WelveTia.Advanced
{
    public class PlcObjectType : PlcType
    {
        #region Constructor

        internal PlcObjectType(PlcTypeDescriptor metadata)
            : base(metadata)
        {
        }

        #endregion

        #region Members

        public override object DefaultValue
        {
            get
            {
                if (this.FrameworkType == typeof(PlcObject))
                    return new PlcObject();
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
        public static PlcObjectType Of(PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
        {
            return (PlcObjectType)PlcType.Of(PlcTypeCode.Object, typeof(PlcObject), layout, members);
        }

        /// <summary>
        /// Factory method for relative PLC structure type.
        /// </summary>
        /// <param name="layout">Layout of relative PLC structure to create.</param>
        /// <param name="members">Members of relative PLC structure to create. </param>
        /// <returns>Newly created relative PLC structure type.</returns>
        public static PlcObjectType Of(PlcTypeLayout layout, params IPlcMemberInfo[] members)
        {
            return PlcObjectType.Of(layout, (IEnumerable<IPlcMemberInfo>)members);
        }

        /// <summary>
        /// Factory method for absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcIdentity identity, PlcTypeLayout layout)
        {
            return PlcObjectType.Of(identity, layout, new IPlcMemberInfo[0]);
        }

        /// <summary>
        /// Factory method for absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <param name="members">Members of absolute PLC structure to create. </param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcIdentity identity, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
        {
            return (PlcObjectType)PlcType.Of(PlcTypeCode.Object, typeof(PlcObject), identity, layout, members);
        }

        /// <summary>
        /// Factory method for absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <param name="members">Members of absolute PLC structure to create. </param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcIdentity identity, PlcTypeLayout layout, params IPlcMemberInfo[] members)
        {
            return PlcObjectType.Of(identity, layout, (IEnumerable<IPlcMemberInfo>)members);
        }

        /// <summary>
        /// Factory method for named absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="name">Name of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <param name="members">Members of absolute PLC structure to create. </param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcIdentity identity, PlcName name, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
        {
            return (PlcObjectType)PlcType.Of(PlcTypeCode.Object, typeof(PlcObject), identity, name, layout, members);
        }

        /// <summary>
        /// Factory method for named absolute PLC structure type.
        /// </summary>
        /// <param name="identity">Identity of absolute PLC structure to create.</param>
        /// <param name="name">Name of absolute PLC structure to create.</param>
        /// <param name="layout">Layout of absolute PLC structure to create.</param>
        /// <param name="members">Members of absolute PLC structure to create. </param>
        /// <returns>Newly created absolute PLC structure type.</returns>
        public static PlcObjectType Of(PlcIdentity identity, PlcName name, PlcTypeLayout layout, params IPlcMemberInfo[] members)
        {
            return PlcObjectType.Of(identity, name, layout, (IEnumerable<IPlcMemberInfo>)members);
        }

        /// <summary>
        /// Creates new entity instance.
        /// </summary>
        /// <returns>Newly created entity.</returns>
        public override IPlcEntity CreateEntity()
        {
            return new PlcObject(this);
        }

        #endregion
    }
}
