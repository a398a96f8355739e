/*
 * Array variable of 16-bit integers built on PlcArray2<short>, with constructors that create its
 * PlcInt16ArrayType from a length, optionally at an address.
 */
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class Int16ArrayVariable : PlcArray2<short>
    {
        public Int16ArrayVariable(PlcIdentifier name, int length)
            : this(PlcInt16ArrayType.Of(length), name)
        {
        }

        public Int16ArrayVariable(PlcTarget address, PlcIdentifier name, int length)
            : this(PlcInt16ArrayType.Of(address, length), name)
        {
        }

        public Int16ArrayVariable(PlcInt16ArrayType type, PlcIdentifier name)
            : base(type, name)
        {
        }

        /// <summary>
        /// An array whose type is already absolute is returned as it is; otherwise a copy is built
        /// with the type made absolute at the target, passing Scope() as the identifier and copying
        /// Name() through SetName.
        /// </summary>
        public override IPlcMember RelocateOperand(PlcTarget target)
        {
            Guard2.EnsureNotNull(target, StringResources.GetString(-1445216937), false);
            if (DataType().IsAbsolute)
                return this;

            Int16ArrayVariable variable = new Int16ArrayVariable((PlcInt16ArrayType)DataType().MakeAbsoluteType(target), Scope());
            variable.SetName(Name());
            return variable;
        }

        /// <summary>
        /// Builds a sibling for the given type the same way, with the same Scope() and Name(); the
        /// cast throws if the type is not a PlcInt16ArrayType.
        /// </summary>
        protected override PlcVariable3 CreateVariable(PlcType type)
        {
            Int16ArrayVariable variable = new Int16ArrayVariable((PlcInt16ArrayType)type, Scope());
            variable.SetName(Name());
            return variable;
        }
    }
}
