/// <summary>
/// Binds an int-valued connection to an IntVariable type and a location, with a default initial
/// value of 0. WithLocation and Rebind return copies that keep the location, the Tag() value and
/// the label but carry a re-sourced or substituted type.
/// </summary>
sealed class IntegerTag : TaggedConnection<int>
{
	public IntegerTag(TrimmedName e)
		: this(e, 0)
	{
	}

	public IntegerTag(TrimmedName e, int @as)
		: this(IntVariable.GetInstance(), e, @as)
	{
	}

	public IntegerTag(PlcValue2 e, TrimmedName @as)
		: this(IntVariable.Create5(e), @as)
	{
	}

	public IntegerTag(PlcValue2 e, TrimmedName @as, int by)
		: this(IntVariable.Create5(e), @as, by)
	{
	}

	public IntegerTag(IntVariable e, TrimmedName @as)
		: this(e, @as, 0)
	{
	}

	public IntegerTag(IntVariable e, TrimmedName @as, int by)
		: base((PlcTag)e, @as, by)
	{
	}

	public override IPlcNode WithLocation(PlcValue2 e)
	{
		ArgumentGuard.ValidateNotNull(e, StringTable.Get(1156722583), false);
		// Directly addressable types are not re-sourced; the same instance is returned.
		if (GetDataType().IsDirectlyAddressable())
		{
			return this;
		}
		IntegerTag tag = new IntegerTag((IntVariable)GetDataType().WithSource(e), GetLocation(), Tag());
		tag.SetLabel(GetDisplayText());
		return tag;
	}

	protected override TypeBinding WithDataType(PlcTag e)
	{
		IntegerTag tag = new IntegerTag((IntVariable)e, GetLocation(), Tag());
		tag.SetLabel(GetDisplayText());
		return tag;
	}
}
