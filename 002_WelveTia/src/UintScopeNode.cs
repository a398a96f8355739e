/// <summary>
/// Holds an unsigned 32-bit variable node. Every constructor ends in the last one. A missing value
/// defaults to 0, and a missing type is either the shared DWordValueType instance or one created
/// from the given source. WithLocation rejects a null location, then returns the node itself when
/// its type is directly addressable. Otherwise it builds a copy whose type is re-sourced to that
/// location, keeping GetLocation(), Tag() and the display text. The final override builds the same
/// kind of copy with the type it is given.
/// </summary>
internal sealed class UintScopeNode: TaggedConnection<uint>
{
	#region Construction

	public UintScopeNode(TrimmedName pForm)
		: this(pForm, 0u)
	{
	}

	public UintScopeNode(TrimmedName pForm, uint pValue)
		: this(DWordValueType.GetInstance(),
			pForm,
			pValue)
	{
	}

	public UintScopeNode(PlcValue2 pSource, TrimmedName pForm)
		: this(DWordValueType.Create53(pSource),
			pForm)
	{
	}

	public UintScopeNode(PlcValue2 pSource, TrimmedName pForm, uint pValue)
		: this(DWordValueType.Create53(pSource),
			pForm,
			pValue)
	{
	}

	public UintScopeNode(DWordValueType pType, TrimmedName pForm)
		: this(pType,
			pForm,
			0u)
	{
	}

	public UintScopeNode(
		DWordValueType pType,
		TrimmedName pForm,
		uint pValue)
		: base((PlcTag)pType,
			pForm,
			pValue)
	{
	}

	#endregion // Construction

	#region Methods, new

	public override IPlcNode WithLocation(PlcValue2 pNet)
	{
		ArgumentGuard.ValidateNotNull(pNet, StringTable.aqh(1156722583), false);

		if (GetDataType().IsDirectlyAddressable())
		{
			return this;
		}

		var node = new UintScopeNode(
			(DWordValueType)GetDataType().WithSource(pNet),
			GetLocation(),
			Tag());

		node.SetLabel(GetDisplayText());

		return node;
	}

	#endregion // Methods

	#region Methods, override

	protected override TypeBinding WithDataType(PlcTag pType)
	{
		var node = new UintScopeNode(
			(DWordValueType)pType,
			GetLocation(),
			Tag());

		node.SetLabel(GetDisplayText());

		return node;
	}

	#endregion // Methods, override
}
