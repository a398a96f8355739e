/*
 * Mirrors the TimeSpan member shape for a time-of-day value whose type is PlcTimeOfDayType. Each
 * constructor funnels into the (type, name, initialValue) overload. That overload supplies
 * PlcTimeOfDayType.MinValue when no initial value is given and PlcTimeOfDayType.Relative when
 * neither identity nor type is given. Absolute and relocated copies keep the name and the initial
 * value and change only the type.
 */
using System;
using System.Text;
using WelveTia.Advanced;

namespace WelveTia.Advanced
{
    public class PlcTimeOfDayInfo : PlcValueInfo<TimeSpan>
    {
        public PlcTimeOfDayInfo(PlcName name)
            : this(name, PlcTimeOfDayType.MinValue)
        {
        }

        public PlcTimeOfDayInfo(PlcName name, TimeSpan initialValue)
            : this(PlcTimeOfDayType.Relative, name, initialValue)
        {
        }

        public PlcTimeOfDayInfo(PlcIdentity identity, PlcName name)
            : this(PlcTimeOfDayType.Of(identity), name, PlcTimeOfDayType.MinValue)
        {
        }

        public PlcTimeOfDayInfo(PlcIdentity identity, PlcName name, TimeSpan initialValue)
            : this(PlcTimeOfDayType.Of(identity), name, initialValue)
        {
        }

        public PlcTimeOfDayInfo(PlcTimeOfDayType type, PlcName name)
            : this(type, name, PlcTimeOfDayType.MinValue)
        {
        }

        public PlcTimeOfDayInfo(PlcTimeOfDayType type, PlcName name, TimeSpan initialValue)
            : base(type, name, initialValue)
        {
            // Values equal to either bound pass. Anything earlier than MinValue or later than
            // MaxValue throws, even though the base constructor has already run.
            if (initialValue < PlcTimeOfDayType.MinValue || initialValue > PlcTimeOfDayType.MaxValue)
            {
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1596911098));
            }
        }

        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
        {
            ArgumentGuard.ValidateNotNull(identity, StringResolver.GetString(1596911728), false);
            // Returning this avoids allocating a copy once the type is absolute. Otherwise
            // Type.MakeAbsoluteType(identity) supplies the replacement type.
            if (Type.IsAbsolute)
            {
                return this;
            }
            else
            {
                return new PlcTimeOfDayInfo((PlcTimeOfDayType)Type.MakeAbsoluteType(identity), Name, InitialValue);
            }
        }

        protected override PlcMemberInfo RelocateCore(PlcType type)
        {
            // Relocation changes only the type, and a type that is not a PlcTimeOfDayType fails
            // the cast with InvalidCastException.
            return new PlcTimeOfDayInfo((PlcTimeOfDayType)type, Name, InitialValue);
        }
    }
}
