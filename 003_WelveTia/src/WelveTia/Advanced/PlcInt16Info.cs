/*
 * Describes a named 16-bit integer member with an initial value, falling back to the relative
 * Int16 type and 0 when no type or value is given. MakeAbsoluteMember and RelocateCore produce
 * copies with another type, keeping the name and initial value.
 */
using WelveTia.Advanced;
using System;
namespace WelveTia.Advanced
{
    public class PlcInt16Info : PlcValueInfo<short>
    {
        /// <summary>
        /// Chains to the initial value 0 and from there to PlcInt16Type.Relative.
        /// </summary>
        public PlcInt16Info(PlcName name) : this(name, 0)
        {
        }
        public PlcInt16Info(PlcName name, short initialValue) : this(PlcInt16Type.Relative, name, initialValue)
        {
        }
        public PlcInt16Info(PlcIdentity identity, PlcName name) : this(PlcInt16Type.Of(identity), name)
        {
        }
        public PlcInt16Info(PlcIdentity identity, PlcName name, short initialValue) : this(PlcInt16Type.Of(identity), name, initialValue)
        {
        }
        public PlcInt16Info(PlcInt16Type type, PlcName name) : this(type, name, 0)
        {
        }
        public PlcInt16Info(PlcInt16Type type, PlcName name, short initialValue) : base(type, name, initialValue)
        {
        }
        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
        {
            // A null identity is rejected even when the type is already absolute.
            ArgumentGuard.ValidateNotNull(identity, StringResolver.GetString(1596911728), false);
            if (this.Type.IsAbsolute)
            {
                // An already absolute member is returned as the same instance rather than copied.
                return this;
            }
            return new PlcInt16Info((PlcInt16Type) this.Type.MakeAbsoluteType(identity), this.Name, this.InitialValue);
        }
        protected override PlcMemberInfo RelocateCore(PlcType type)
        {
            // The given type must be a PlcInt16Type, or the cast throws.
            return new PlcInt16Info((PlcInt16Type) type, this.Name, this.InitialValue);
        }
    }
}
