/*
 * Boolean tag whose constructors all funnel into the last one, supplying a default BitFactory
 * connector and a false negation flag when they are omitted.
 */
using WelveTia.Advanced;

internal sealed class BoolTag : ValueTag<bool>
{
    public BoolTag(TagName address) :
        this(address, false)
    {
    }

    public BoolTag(TagName address, bool negation) :
        this(BitFactory.Create(), address, negation)
    {
    }

    public BoolTag(Address location, TagName address) :
        this(BitFactory.Create(location), address)
    {
    }

    public BoolTag(Address location, TagName address, bool negation) :
        this(BitFactory.Create(location), address, negation)
    {
    }

    public BoolTag(BitFactory connector, TagName address) :
        this(connector, address, false)
    {
    }

    public BoolTag(BitFactory connector, TagName address, bool negation) :
        base(connector, address, negation)
    {
    }

    public override IPlcOperand WithAddress(Address location)
    {
        ArgumentGuard.NotNull(location, StringResolver.GetString(1496447577), false);
        // A fixed data type ignores the new location and returns this same instance; otherwise a
        // connector resolved for the location replaces the current one, keeping the name and
        // passing GetValue() as the third argument.
        if (GetDataType().IsFixed())
            return this;
        return new BoolTag((BitFactory) GetDataType().Resolve(location), GetName(), GetValue());
    }

    protected override Tag CreateFrom(TagDescriptor connector)
    {
        return new BoolTag((BitFactory) connector, GetName(), GetValue());
    }
}
