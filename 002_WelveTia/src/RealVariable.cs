/// <summary>
/// Float array variable. Its constructors build a RealArray type from a length, or from an address
/// and a length, and pass it with the name to the shaped-array base. WithLocation returns this
/// instance when the type is already directly addressable. Otherwise it builds a new instance from
/// the rebased type, as CreateForType does, passing GetLocation() as the name and copying the
/// display text as the label.
/// </summary>
internal sealed class RealVariable : ShapedArray<float>
{
    public RealVariable(TrimmedName name, int length) : this(RealArray.Create(length), name)
    {
    }

    public RealVariable(PlcValue2 address, TrimmedName name, int length) : this(RealArray.Create23(address, length), name)
    {
    }

    public RealVariable(RealArray type, TrimmedName name) : base(type, name)
    {
    }

    public override IPlcNode WithLocation(PlcValue2 location)
    {
        ArgumentGuard.ValidateNotNull(location, StringTable.Get(1156722583), false);
        if (this.GetDataType().IsDirectlyAddressable())
        {
            return this;
        }
        RealVariable variable = new RealVariable((RealArray)this.GetDataType().WithSource(location), this.GetLocation());
        variable.SetLabel(this.GetDisplayText());
        return variable;
    }

    protected override TypeBinding WithDataType(PlcTag type)
    {
        RealVariable variable = new RealVariable((RealArray)type, this.GetLocation());
        variable.SetLabel(this.GetDisplayText());
        return variable;
    }
}
