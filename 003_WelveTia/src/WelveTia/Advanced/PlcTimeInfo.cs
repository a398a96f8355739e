/*
 * Describes a PLC member that holds a TimeSpan value and has a PlcTimeType, a name and an initial
 * value. Every constructor chains into the three-argument one. A missing initial value defaults to
 * PlcTimeType.MinValue, and a missing identity or type defaults to PlcTimeType.Relative.
 * MakeAbsoluteMember and RelocateCore build new instances that keep the name and initial value
 * under another type.
 */
using System;
using System.Text;
using WelveTia.Advanced;

namespace WelveTia.Advanced
{
    public class PlcTimeInfo : PlcValueInfo<TimeSpan>
    {
        public PlcTimeInfo(PlcName name)
            : this(name, PlcTimeType.MinValue)
        {
        }

        public PlcTimeInfo(PlcName name, TimeSpan initialValue)
            : this(PlcTimeType.Relative, name, initialValue)
        {
        }

        public PlcTimeInfo(PlcIdentity identity, PlcName name)
            : this(PlcTimeType.Of(identity), name, PlcTimeType.MinValue)
        {
        }

        public PlcTimeInfo(PlcIdentity identity, PlcName name, TimeSpan initialValue)
            : this(PlcTimeType.Of(identity), name, initialValue)
        {
        }

        public PlcTimeInfo(PlcTimeType type, PlcName name)
            : this(type, name, PlcTimeType.MinValue)
        {
        }

        public PlcTimeInfo(PlcTimeType type, PlcName name, TimeSpan initialValue)
            : base(type, name, initialValue)
        {
            // The check runs only after the base constructor has finished. Both bounds are
            // inclusive, so exactly MinValue or MaxValue is accepted.
            if (initialValue < PlcTimeType.MinValue || initialValue > PlcTimeType.MaxValue)
            {
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1596911054));
            }
        }

        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
        {
            ArgumentGuard.ValidateNotNull(identity, StringResolver.GetString(1596911728), false);
            // An absolute member is returned as the same instance. A relative one is rebuilt with
            // the type converted for the identity.
            if (Type.IsAbsolute)
            {
                return this;
            }
            else
            {
                return new PlcTimeInfo((PlcTimeType)Type.MakeAbsoluteType(identity), Name, InitialValue);
            }
        }

        protected override PlcMemberInfo RelocateCore(PlcType type)
        {
            // The cast throws InvalidCastException for any type that is not a PlcTimeType.
            return new PlcTimeInfo((PlcTimeType)type, Name, InitialValue);
        }
    }
}
