/*
 * Describes an array of double values in the controller by its type and name. It can produce
 * copies bound to a concrete target, or copies with another type, that keep the scope and the
 * name.
 */
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class PlcDoubleArray2 : PlcArray2<double>
    {
        public PlcDoubleArray2(PlcIdentifier name, int length) : this(PlcDoubleArrayType.Of(length), name)
        {
        }

        public PlcDoubleArray2(PlcTarget target, PlcIdentifier name, int length) : this(PlcDoubleArrayType.Of(target, length), name)
        {
        }

        public PlcDoubleArray2(PlcDoubleArrayType type, PlcIdentifier name) : base(type, name)
        {
        }

        public override IPlcMember RelocateOperand(PlcTarget target)
        {
            Guard2.EnsureNotNull(target, StringResources.GetString(-1445216937), false);
            // An array whose type is already absolute is returned unchanged. Otherwise a new array
            // gets the type made absolute for target.
            if (DataType().IsAbsolute)
            {
                return this;
            }
            PlcDoubleArray2 array = new PlcDoubleArray2((PlcDoubleArrayType)DataType().MakeAbsoluteType(target), Scope());
            array.SetName(Name());
            return array;
        }

        protected override PlcVariable3 CreateVariable(PlcType type)
        {
            // type must be a PlcDoubleArrayType, or the cast throws InvalidCastException.
            PlcDoubleArray2 array = new PlcDoubleArray2((PlcDoubleArrayType)type, Scope());
            array.SetName(Name());
            return array;
        }
    }
}
