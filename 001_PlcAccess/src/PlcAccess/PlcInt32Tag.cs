/*
 * Holds a 32-bit integer tag. Its constructors all chain to the last one, filling in a value of 0
 * and the type PlcInt32Type.Relative when those are not given. RelocateOperand and CreateVariable
 * both build a new tag that carries this tag's scope, value and name under the new type.
 */
using WelveTia.Advanced;
using PlcType = WelveTia.Advanced.PlcType;
namespace PlcAccess
{
    internal sealed class PlcInt32Tag : PlcTag<int>
    {
        public PlcInt32Tag(PlcIdentifier name)
        : this(name, 0)
        {
        }
        public PlcInt32Tag(PlcIdentifier name, int value)
        : this(PlcInt32Type.Relative, name, value)
        {
        }
        public PlcInt32Tag(PlcTarget target, PlcIdentifier name)
        : this(PlcInt32Type.Of(target), name)
        {
        }
        public PlcInt32Tag(PlcTarget target, PlcIdentifier name, int value)
        : this(PlcInt32Type.Of(target), name, value)
        {
        }
        public PlcInt32Tag(PlcInt32Type type, PlcIdentifier name)
        : this(type, name, 0)
        {
        }
        public PlcInt32Tag(PlcInt32Type type, PlcIdentifier name, int value)
        : base(type, name, value)
        {
        }
        public override IPlcMember RelocateOperand(PlcTarget target)
        {
            // The target is checked before the absolute test, so a null target throws even for an
            // absolute tag.
            Guard2.EnsureNotNull(target, StringResources.GetString(-1445216937), false);
            if (DataType().IsAbsolute)
            {
                // An absolute tag is returned as the same instance, not as a copy.
                return this;
            }
            // The constructor takes Scope() as its identifier, so SetName is needed afterwards to
            // carry the name over.
            PlcInt32Tag tag = new PlcInt32Tag((PlcInt32Type)DataType().MakeAbsoluteType(target), Scope(), GetValue());
            tag.SetName(Name());
            return tag;
        }
        protected override PlcVariable3 CreateVariable(PlcType type)
        {
            // The type must be a PlcInt32Type, or the cast throws InvalidCastException.
            PlcInt32Tag tag = new PlcInt32Tag((PlcInt32Type)type, Scope(), GetValue());
            tag.SetName(Name());
            return tag;
        }
    }
}
