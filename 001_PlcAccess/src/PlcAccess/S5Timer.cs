using System;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class S5Timer : PlcTag<TimeSpan>
    {
        public S5Timer(PlcIdentifier name) : this(name, PlcS5TimeType.MinValue)
        {
        }

        public S5Timer(PlcIdentifier name, TimeSpan value) : this(PlcS5TimeType.Relative, name, value)
        {
        }

        public S5Timer(PlcTarget address, PlcIdentifier name) : this(PlcS5TimeType.Of(address), name, PlcS5TimeType.MinValue)
        {
        }

        public S5Timer(PlcTarget address, PlcIdentifier name, TimeSpan value) : this(PlcS5TimeType.Of(address), name, value)
        {
        }

        public S5Timer(PlcS5TimeType type, PlcIdentifier name) : this(type, name, PlcS5TimeType.MinValue)
        {
        }

        public S5Timer(PlcS5TimeType type, PlcIdentifier name, TimeSpan value) : base(type, name, value)
        {
            if (value < PlcS5TimeType.MinValue || value > PlcS5TimeType.MaxValue)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445224073));
            }
        }

        public override IPlcMember RelocateOperand(PlcTarget address)
        {
            Guard2.EnsureNotNull(address, StringResources.GetString(-1445216937), false);
            if (DataType().IsAbsolute)
            {
                return this;
            }
            S5Timer timer = new((PlcS5TimeType)DataType().MakeAbsoluteType(address), Scope(), GetValue());
            timer.SetName(Name());
            return timer;
        }

        protected override PlcVariable3 CreateVariable(PlcType type)
        {
            S5Timer timer = new((PlcS5TimeType)type, Scope(), GetValue());
            timer.SetName(Name());
            return timer;
        }
    }
}
