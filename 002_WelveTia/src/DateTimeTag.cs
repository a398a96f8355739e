/*
 * Binds a DateTime-valued connection to a DateTimeTag2 type and a location in the same way
 * IntegerTag does. The default initial value is DateTimeTag2.Epoch, and initial values outside
 * Epoch..MaxDateTime are rejected.
 */
using System;

sealed class DateTimeTag : TaggedConnection<DateTime>
{
	public DateTimeTag(TrimmedName e)
		: this(e, DateTimeTag2.Epoch)
	{
	}

	public DateTimeTag(TrimmedName e, DateTime @as)
		: this(DateTimeTag2.GetInstance(), e, @as)
	{
	}

	public DateTimeTag(PlcValue2 e, TrimmedName @as)
		: this(DateTimeTag2.Create30(e), @as, DateTimeTag2.Epoch)
	{
	}

	public DateTimeTag(PlcValue2 e, TrimmedName @as, DateTime by)
		: this(DateTimeTag2.Create30(e), @as, by)
	{
	}

	public DateTimeTag(DateTimeTag2 e, TrimmedName @as)
		: this(e, @as, DateTimeTag2.Epoch)
	{
	}

	public DateTimeTag(DateTimeTag2 e, TrimmedName @as, DateTime by)
		: base((PlcTag)e, @as, by)
	{
		// Both bounds are inclusive. The check runs after the base constructor, so an out-of-range
		// value fails construction with ArgumentOutOfRangeException.
		if (by < DateTimeTag2.Epoch || by > DateTimeTag2.MaxDateTime)
		{
			throw new ArgumentOutOfRangeException(StringTable.Get(1156722255));
		}
	}

	public override IPlcNode WithLocation(PlcValue2 e)
	{
		ArgumentGuard.ValidateNotNull(e, StringTable.Get(1156722583), false);
		if (GetDataType().IsDirectlyAddressable())
		{
			return this;
		}
		// The copy carries the current Tag() value, which passes the same range check again.
		DateTimeTag tag = new DateTimeTag((DateTimeTag2)GetDataType().WithSource(e), GetLocation(), Tag());
		tag.SetLabel(GetDisplayText());
		return tag;
	}

	protected override TypeBinding WithDataType(PlcTag e)
	{
		DateTimeTag tag = new DateTimeTag((DateTimeTag2)e, GetLocation(), Tag());
		tag.SetLabel(GetDisplayText());
		return tag;
	}
}
