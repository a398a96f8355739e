/*
 * Describes a named S5TIME member with an initial TimeSpan, which defaults to zero; without an
 * identity or type it uses the shared relative S5TIME type. All constructors funnel into the last
 * one, which alone checks the initial value.
 */
using System;
using System.Text;

namespace WelveTia.Advanced
{
    public class PlcS5TimeInfo : PlcValueInfo<System.TimeSpan>
    {
        #region ---- Constructors ----

        public PlcS5TimeInfo(PlcName name)
            : this(name, PlcS5TimeType.MinValue)
        { }

        public PlcS5TimeInfo(PlcName name, System.TimeSpan initialValue)
            : this(PlcS5TimeType.Relative, name, initialValue)
        { }

        public PlcS5TimeInfo(PlcIdentity identity, PlcName name)
            : this(PlcS5TimeType.Of(identity), name, PlcS5TimeType.MinValue)
        { }

        public PlcS5TimeInfo(PlcIdentity identity, PlcName name, System.TimeSpan initialValue)
            : this(PlcS5TimeType.Of(identity), name, initialValue)
        { }

        public PlcS5TimeInfo(PlcS5TimeType type, PlcName name)
            : this(type, name, PlcS5TimeType.MinValue)
        { }

        public PlcS5TimeInfo(PlcS5TimeType type, PlcName name, System.TimeSpan initialValue)
            : base(type, name, initialValue)
        {
            // The range check against zero through 2 h 46 min 30 s runs after the base
            // constructor, so an out-of-range initial value throws here.
            if (initialValue < PlcS5TimeType.MinValue || initialValue > PlcS5TimeType.MaxValue)
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1596908297));
        }
        #endregion


        #region ---- Method Overrides ----

        public override IPlcMemberInfo MakeAbsoluteMember(PlcIdentity identity)
        {
            ArgumentGuard.ValidateNotNull(identity, StringResolver.GetString(1596911728), false);
            // An already absolute type returns this instance; otherwise the type is made absolute
            // for the identity and a new info keeps name and initial value.
            if (this.Type.IsAbsolute)
                return this;

            PlcS5TimeType type = (PlcS5TimeType)this.Type.MakeAbsoluteType(identity);
            return new PlcS5TimeInfo(type, this.Name, this.InitialValue);
        }

        protected override PlcMemberInfo RelocateCore(PlcType type)
        {
            return new PlcS5TimeInfo((PlcS5TimeType)type, this.Name, this.InitialValue);
        }
        #endregion
    }
}
