using System.Collections.Generic;

namespace WelveTia.Advanced {

    /// <summary>
    /// 表示 PLC 对象的信息及其访问信息。
    /// </summary>
    public class PlcObjectInfo : PlcMemberInfo {

        /// <summary>
        /// 初始化 <see cref="PlcObjectInfo"/> 类的新实例。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <param name="type">类型。</param>
        /// <remarks>
        /// 绝对地址被转换为相对地址。
        /// </remarks>
        public PlcObjectInfo(PlcName name, PlcObjectType type)
            : base(type, name) {
        }

        /// <summary>
        /// 初始化 <see cref="PlcObjectInfo"/> 类的新实例。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <param name="members">子成员。</param>
        /// <remarks>
        /// 绝对地址被转换为相对地址。
        /// </remarks>
        public PlcObjectInfo(PlcName name, PlcTypeLayout layout, IEnumerable<IPlcMemberInfo> members)
            : this(name, PlcObjectType.Of(layout, members)) {
        }

        /// <summary>
        /// 初始化 <see cref="PlcObjectInfo"/> 类的新实例。
        /// </summary>
        /// <param name="name">名称。</param>
        /// <param name="members">子成员。</param>
        /// <remarks>
        /// 绝对地址被转换为相对地址。
        /// </remarks>
        public PlcObjectInfo(PlcName name, PlcTypeLayout layout, params IPlcMemberInfo[] members)
            : this(name, layout, (IEnumerable<IPlcMemberInfo>)members) {
        }

        /// <summary>
        /// 返回当前对象成员的绝对地址信息。
        /// </summary>
        /// <param name="identity">相对地址信息的参考标识。</param>
        /// <returns>当前对象成员的绝对地址信息。如果已是绝对地址，则返回当前对象，否则 <see langword="null"/>。</returns>
        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity) {
            ArgumentGuard.ValidateNotNull(identity, "identity", false);
            // An already absolute info is returned unchanged. Otherwise a new info is made under
            // the same name, with its type made absolute against the identity.
            if (this.Type.IsAbsolute) {
                return this;
            }
            else {
                // The cast throws if MakeAbsoluteType does not give a PlcObjectType.
                return new PlcObjectInfo(this.Name, (PlcObjectType)this.Type.MakeAbsoluteType(identity));
            }
        }

        // 创建新的对象信息。
        protected override PlcMemberInfo RelocateCore(PlcType type) {
            // The relocated info keeps this name. The cast requires the relocated type to be a
            // PlcObjectType.
            return new PlcObjectInfo(this.Name, (PlcObjectType)type);
        }
    }
}
