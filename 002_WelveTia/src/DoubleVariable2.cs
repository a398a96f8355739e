/// <summary>
/// Typed array variable of double values tied to a trimmed name. Its constructors build a
/// DoubleArray from a byte offset, optionally under a parent address. WithLocation returns the same
/// instance when the type is directly addressable and otherwise rebuilds it with the type moved to
/// the given address; both WithLocation and CreateFromType copy the display label across.
/// </summary>
internal sealed class DoubleVariable2 : ShapedArray<double>
{
	public DoubleVariable2(TrimmedName oParentElement, int iByteOffset) : this(DoubleArray.Create(iByteOffset), oParentElement)
	{
	}
	public DoubleVariable2(PlcValue2 oLnkStructure, TrimmedName oParentElement, int iByteOffset) : this(DoubleArray.Create21(oLnkStructure, iByteOffset), oParentElement)
	{
	}
	public DoubleVariable2(DoubleArray oType, TrimmedName oParentElement) : base(oType, oParentElement)
	{
	}
	public override IPlcNode WithLocation(PlcValue2 oAddress)
	{
		ArgumentGuard.ValidateNotNull(oAddress, "oAddress", false);
		if (this.GetDataType().IsDirectlyAddressable())
		{
			return this;
		}
		DoubleVariable2 result = new DoubleVariable2((DoubleArray)this.GetDataType().WithSource(oAddress), this.GetLocation());
		result.SetLabel(this.GetDisplayText());
		return result;
	}
	protected override TypeBinding WithDataType(PlcTag oType)
	{
		DoubleVariable2 result = new DoubleVariable2((DoubleArray)oType, this.GetLocation());
		result.SetLabel(this.GetDisplayText());
		return result;
	}
}
