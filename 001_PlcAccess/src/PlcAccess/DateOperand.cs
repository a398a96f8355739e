/*
 * A date variable whose constructors all chain to the last one, with the type defaulting to the
 * relative date type and the value defaulting to its minimum. Relocating it, or copying it to
 * another type, builds a new operand that carries the same scope, value and name.
 */
using System;

namespace PlcAccess
{
	internal sealed class DateOperand : PlcTag<DateTime>
	{
		public DateOperand(PlcIdentifier name)
			: this(name, WelveTia.Advanced.PlcDateType.MinValue)
		{
		}

		public DateOperand(PlcIdentifier name, DateTime value)
			: this(WelveTia.Advanced.PlcDateType.Relative, name, value)
		{
		}

		public DateOperand(PlcTarget target, PlcIdentifier name)
			: this(WelveTia.Advanced.PlcDateType.Of(target), name, WelveTia.Advanced.PlcDateType.MinValue)
		{
		}

		public DateOperand(PlcTarget target, PlcIdentifier name, DateTime value)
			: this(WelveTia.Advanced.PlcDateType.Of(target), name, value)
		{
		}

		public DateOperand(WelveTia.Advanced.PlcDateType type, PlcIdentifier name)
			: this(type, name, WelveTia.Advanced.PlcDateType.MinValue)
		{
		}

		public DateOperand(WelveTia.Advanced.PlcDateType type, PlcIdentifier name, DateTime value)
			: base(type, name, value)
		{
			// The range check runs after the base constructor, so a value outside the epoch range
			// throws ArgumentOutOfRangeException only once the base has been set up.
			if (value < PlcEpoch.MinValue || value > PlcEpoch.MaxValue)
			{
				throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216666));
			}
		}

		public override IPlcMember RelocateOperand(PlcTarget target)
		{
			Guard2.EnsureNotNull(target, StringResources.GetString(-1445216937), false);
			// An absolute type needs no relocation, so the same instance is returned.
			if (DataType().IsAbsolute)
			{
				return this;
			}
			// Scope() is passed in the identifier position, and the name is then copied separately
			// with SetName.
			DateOperand dateOperand = new DateOperand((WelveTia.Advanced.PlcDateType)DataType().MakeAbsoluteType(target), Scope(), GetValue());
			dateOperand.SetName(Name());
			return dateOperand;
		}

		protected override PlcVariable3 CreateVariable(WelveTia.Advanced.PlcType type)
		{
			DateOperand dateOperand = new DateOperand((WelveTia.Advanced.PlcDateType)type, Scope(), GetValue());
			dateOperand.SetName(Name());
			return dateOperand;
		}
	}
}
