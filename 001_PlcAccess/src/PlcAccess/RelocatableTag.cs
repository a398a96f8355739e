/*
 * A named PLC variable that forwards reads and writes to a wrapped IPlcValue and takes its type
 * from it. Relocation never changes an existing tag: it asks the target for a copy at the new
 * address and wraps that copy in a new tag under the same name.
 */
using System;

namespace PlcAccess
{
    internal sealed class RelocatableTag : PlcVariableBase
    {
        /// <summary>
        /// GetTargetType runs before the base constructor, so a null target is rejected before the
        /// base ever sees a type.
        /// </summary>
        public RelocatableTag(PlcIdentifier name, IPlcValue target) : base(name, RelocatableTag.GetTargetType(target), null)
        {
            this.target = target;
        }

        public IPlcValue GetTarget()
        {
            return this.target;
        }

        public override IPlcMember CreateElement(PlcTarget plcTarget)
        {
            Guard2.EnsureNotNull(plcTarget, StringResources.GetString(-1445216937), false);
            // A type that is already absolute needs no placement, so the tag returns itself.
            // Otherwise the type is made absolute for plcTarget and the target is relocated to
            // that address; a target without IRelocatable<IPlcValue> makes the cast throw
            // InvalidCastException.
            if (this.GetValueType().IsAbsolute)
            {
                return this;
            }
            WelveTia.Advanced.PlcType type = this.GetValueType().MakeAbsoluteType(plcTarget);
            return new RelocatableTag(this.GetTagName(), ((IRelocatable<IPlcValue>)this.target).Relocate(type.Address));
        }

        public override string ToString()
        {
            return string.Format(StringResources.GetString(-1445227315), this.GetTagName(), this.target.Value);
        }

        protected override object __n49a7af4f57fecec681e1d347(DynamicPlcObject instance)
        {
            // Reads ignore instance and return the target's current value.
            return this.target.Value;
        }

        protected override bool CheckAccess(DynamicPlcObject instance)
        {
            // Access is granted only when the instance's Members already contain this very tag.
            return instance.Members.Contains(this);
        }

        protected override PlcVariableBase __nf609d1e935f31e42cf7bceae(WelveTia.Advanced.PlcAddress address)
        {
            return new RelocatableTag(this.GetTagName(), ((IRelocatable<IPlcValue>)this.target).Relocate(address));
        }

        protected override void __n49a7af4f57fecec681e1d347(DynamicPlcObject instance, object value)
        {
            this.GetTarget().Value = value;
        }

        private static WelveTia.Advanced.PlcType GetTargetType(IPlcValue target)
        {
            Guard2.EnsureNotNull(target, StringResources.GetString(-1445218812), false);
            return target.Type;
        }

        private IPlcValue target;
    }
}
