/// <summary>
/// A named double tag whose value defaults to 0; every constructor funnels into the BlockAddress
/// form, and WithName and CreateInstance rebuild the tag on another descriptor while keeping its
/// name and current value.
/// </summary>
internal sealed class DoubleVariable : ValueTag<double>
{
    public DoubleVariable(TagName name) : this(name, 0d)
    {
    }

    public DoubleVariable(TagName name, double value) : this(BlockAddress.Create(), name, value)
    {
    }

    public DoubleVariable(Address address, TagName name) : this(BlockAddress.Create(address), name)
    {
    }

    public DoubleVariable(Address address, TagName name, double value) : this(BlockAddress.Create(address), name, value)
    {
    }

    public DoubleVariable(BlockAddress blockAddress, TagName name) : this(blockAddress, name, 0d)
    {
    }

    public DoubleVariable(BlockAddress blockAddress, TagName name, double value) : base((TagDescriptor)blockAddress, name, value)
    {
    }

    public override IPlcOperand WithName(Address address)
    {
        ArgumentGuard.NotNull((object)address, StringResolver.GetString(1496447577), false);
        // A fixed data type cannot move, so the same instance comes back and the address is
        // ignored.
        if (GetDataType().IsFixed())
        {
            return this;
        }

        return new DoubleVariable((BlockAddress)(object)GetDataType().AtAddress(address), GetName(), GetValue());
    }

    protected override Tag CreateInstance(TagDescriptor descriptor)
    {
        // The descriptor must really be a BlockAddress, or this cast throws.
        return new DoubleVariable((BlockAddress)(object)descriptor, GetName(), GetValue());
    }
}
