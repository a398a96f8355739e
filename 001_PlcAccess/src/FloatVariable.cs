/// <summary>
/// A named float tag stored in a DeviceArea built from a number and an optional address;
/// WithAddress rebinds it to another address unless its data type is fixed, in which case the same
/// instance is returned.
/// </summary>
internal sealed class FloatVariable : NumericTag<float>
{
    public FloatVariable(TagName name, int number) : this(DeviceArea.Create(number), name)
    {
    }

    public FloatVariable(Address address, TagName name, int number) : this(DeviceArea.Create(address, number), name)
    {
    }

    public FloatVariable(DeviceArea area, TagName name) : base(area, name)
    {
    }

    public override IPlcOperand WithAddress(Address address)
    {
        ArgumentGuard.NotNull((object)address, StringResolver.GetString(1496447577), false);
        if (GetDataType().IsFixed())
        {
            return this;
        }

        return new FloatVariable((DeviceArea)(object)GetDataType().AtAddress(address), GetName());
    }

    protected override Tag CreateInstance(TagDescriptor descriptor)
    {
        return new FloatVariable((DeviceArea)(object)descriptor, GetName());
    }
}
