/// <summary>
/// Typed array variable of 16-bit values tied to a trimmed name. Its constructors build an
/// Int16Array from a byte offset, optionally under a parent address. WithLocation returns the same
/// instance when the type is directly addressable and otherwise rebuilds it with the type moved to
/// the given address; both WithLocation and CreateFromType copy the display label across.
/// </summary>
internal sealed class Int16Variable : ShapedArray<short>
{
	public Int16Variable(TrimmedName oParentElement, int iByteOffset) : this(Int16Array.Create(iByteOffset), oParentElement)
	{
	}
	public Int16Variable(PlcValue2 oLnkStructure, TrimmedName oParentElement, int iByteOffset) : this(Int16Array.Create19(oLnkStructure, iByteOffset), oParentElement)
	{
	}
	public Int16Variable(Int16Array oType, TrimmedName oParentElement) : base(oType, oParentElement)
	{
	}
	public override IPlcNode WithLocation(PlcValue2 oAddress)
	{
		ArgumentGuard.ValidateNotNull(oAddress, "oAddress", false);
		if (this.GetDataType().IsDirectlyAddressable())
		{
			return this;
		}
		Int16Variable result = new Int16Variable((Int16Array)this.GetDataType().WithSource(oAddress), this.GetLocation());
		result.SetLabel(this.GetDisplayText());
		return result;
	}
	protected override TypeBinding WithDataType(PlcTag oType)
	{
		Int16Variable result = new Int16Variable((Int16Array)oType, this.GetLocation());
		result.SetLabel(this.GetDisplayText());
		return result;
	}
}
