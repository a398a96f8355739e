/*
 * Tree node for one member of a PLC object: Instance is the owning object, and Value reads and
 * writes the member on that object. For object-typed members, the constructor makes sure a nested
 * entity exists, writing a new one into the owner when the value is missing. It then builds child
 * nodes for the nested object's members, so nested structures expand recursively.
 */
using System;
using System.Diagnostics;

namespace WelveTia.Advanced {

    /// <summary>
    /// 表示 PLC 数据对象的成员。
    /// </summary>
    public class PlcObjectMemberNode : PlcObjectNode {

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcMember member;

        /// <summary>
        /// 初始化 <see cref="PlcObjectMemberNode"/> 类的新实例。
        /// </summary>
        /// <param name="instance">PLC 动态对象实例。</param>
        /// <param name="member">PLC 动态对象成员信息。</param>
        public PlcObjectMemberNode(PlcObject instance, PlcMember member)
            : base(instance) {
            ArgumentGuard.ValidateNotNull(member, "member", false);
            this.member = member;
            // The base constructor has already called CreateMemberNodes with the owner, which the
            // override below skips, so child nodes are built here only for the nested object.
            if (member.Type.TypeCode == PlcTypeCode.Object) {
                PlcObject comValue = this.Value as PlcObject;
                if (comValue == null) {
                    comValue = this.Type.CreateEntity() as PlcObject;
                }
                if (comValue != null) {
                    // Assigning through Value stores a newly created entity back into the owner's
                    // member, so the node and the object tree refer to the same nested object.
                    this.Value = comValue;
                    this.CreateMemberNodes(comValue);
                }
            }
        }

        /// <summary>
        /// 获取一个值，该值指示此成员是否支持读取。
        /// </summary>
        public override bool CanRead {
            get {
                return this.member.CanRead;
            }
        }

        /// <summary>
        /// 获取一个值，该值指示此成员是否支持写入。
        /// </summary>
        public override bool CanWrite {
            get {
                return this.member.CanWrite;
            }
        }

        /// <summary>
        /// 获取 <see cref='T:WelveTia.Advanced.PlcMember'/> 对象。
        /// </summary>
        public PlcMember Member {
            get {
                return this.member;
            }
        }

        /// <summary>
        /// 获取 <see cref='T:WelveTia.Advanced.PlcMember'/> 的类型。
        /// </summary>
        public override PlcType Type {
            get {
                return this.member.Type;
            }
        }

        /// <summary>
        /// 获取或设置一个值，该值表示此 PLC 成员的值。
        /// </summary>
        public override object Value {
            get {
                return this.member.GetValue(this.Instance);
            }
            set {
                this.member.SetValue(this.Instance, value);
            }
        }

        protected override void CreateMemberNodes(PlcObject instance) {
            // Skips the owner, so that its members are not listed again under this member node;
            // only the nested object passes this check.
            if (instance != this.Instance) {
                base.CreateMemberNodes(instance);
            }
        }

        // 创建单个成员节点。
        protected override PlcDataNode CreateNode(PlcObject instance, PlcMember member) {
            ArgumentGuard.ValidateNotNull(instance, "instance", false);
            ArgumentGuard.ValidateNotNull(member, "member", false);
            return new PlcObjectMemberNode(instance, member);
        }
    }
}
