/*
 * Root tree node for a PLC object: the constructor adds one PlcObjectMemberNode for each member of
 * the instance, and those nodes recurse into nested objects. The tree is shaped by the virtual
 * CreateMemberNodes and CreateNode, which are called from the constructor.
 */
using System;
using System.Diagnostics;

namespace WelveTia.Advanced {

    /// <summary>
    /// 表示 PLC 数据对象节点。
    /// </summary>
    public class PlcObjectNode : PlcDataNode {

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcObject instance;

        /// <summary>
        /// 初始化 <see cref="PlcObjectNode"/> 类的新实例。
        /// </summary>
        /// <param name="instance">PLC 动态对象实例。</param>
        public PlcObjectNode(PlcObject instance) {
            ArgumentGuard.ValidateNotNull(instance, "instance", false);
            this.instance = instance;
            // This is a virtual call from the constructor, so in a derived node it runs before the
            // derived constructor body; overrides must not rely on fields that body sets.
            this.CreateMemberNodes(this.instance);
        }

        /// <summary>
        /// 获取 <see cref='T:WelveTia.Advanced.PlcObject'/> 对象实例。
        /// </summary>
        public PlcObject Instance {
            get {
                return this.instance;
            }
        }

        /// <summary>
        /// 获取 PLC 成员的类型。
        /// </summary>
        public override PlcType Type {
            get {
                // Null when Value was assigned something that is not a PlcObject.
                if (this.instance != null) {
                    return this.instance.Type;
                }
                return null;
            }
        }

        /// <summary>
        /// 获取或设置并代表 PLC 数据对象的值。
        /// </summary>
        public override object Value {
            get {
                return this.instance;
            }
            set {
                // Any value that is not a PlcObject clears the instance, after which Type returns
                // null.
                this.instance = value as PlcObject;
            }
        }

        // 创建成员节点。
        protected virtual void CreateMemberNodes(PlcObject instance) {
            ArgumentGuard.ValidateNotNull(instance, "instance", false);
            PlcMemberCollection members = instance.Members;
            if (members.Count > 0) {
                PlcDataNodeCollection nodes = this.Nodes;
                foreach (PlcMember member in members) {
                    // Each member gets its own node from CreateNode, and the nodes are added in
                    // the order of the member collection.
                    nodes.Add(this.CreateNode(instance, member));
                }
            }
        }

        // 创建单个成员节点。
        protected virtual PlcDataNode CreateNode(PlcObject instance, PlcMember member) {
            ArgumentGuard.ValidateNotNull(instance, "instance", false);
            ArgumentGuard.ValidateNotNull(member, "member", false);
            return new PlcObjectMemberNode(instance, member);
        }
    }
}
