/*
 * Binds a DateTime-valued connection to a DateTimeTag2 type and a location in the same way
 * IntegerTag does. The default initial value is DateTimeTag2.Epoch, and initial values outside
 * Epoch..MaxDateTime are rejected.
 */
using System;

sealed class DateTimeTag : TaggedConnection<DateTime>
{
	public DateTimeTag(TrimmedName name)
		: this(name, DateTimeTag2.Epoch)
	{
	}

	public DateTimeTag(TrimmedName name, DateTime initialValue)
		: this(DateTimeTag2.GetInstance(), name, initialValue)
	{
	}

	public DateTimeTag(PlcValue2 address, TrimmedName name)
		: this(DateTimeTag2.Create30(address), name, DateTimeTag2.Epoch)
	{
	}

	public DateTimeTag(PlcValue2 address, TrimmedName name, DateTime initialValue)
		: this(DateTimeTag2.Create30(address), name, initialValue)
	{
	}

	public DateTimeTag(DateTimeTag2 type, TrimmedName name)
		: this(type, name, DateTimeTag2.Epoch)
	{
	}

	public DateTimeTag(DateTimeTag2 type, TrimmedName name, DateTime initialValue)
		: base((PlcTag)type, name, initialValue)
	{
		// Both bounds are inclusive. The check runs after the base constructor, so an out-of-range
		// value fails construction with ArgumentOutOfRangeException.
		if (initialValue < DateTimeTag2.Epoch || initialValue > DateTimeTag2.MaxDateTime)
		{
			throw new ArgumentOutOfRangeException(StringTable.Get(1156722255));
		}
	}

	public override IPlcNode WithLocation(PlcValue2 address)
	{
		ArgumentGuard.ValidateNotNull(address, StringTable.Get(1156722583), false);
		if (GetDataType().IsDirectlyAddressable())
		{
			return this;
		}
		// The copy carries the current Tag() value, which passes the same range check again.
		DateTimeTag tag = new DateTimeTag((DateTimeTag2)GetDataType().WithSource(address), GetLocation(), Tag());
		tag.SetLabel(GetDisplayText());
		return tag;
	}

	protected override TypeBinding WithDataType(PlcTag type)
	{
		DateTimeTag tag = new DateTimeTag((DateTimeTag2)type, GetLocation(), Tag());
		tag.SetLabel(GetDisplayText());
		return tag;
	}
}
