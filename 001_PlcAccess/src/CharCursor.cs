/// <summary>
/// Tag type that holds character data.
/// </summary>
internal sealed class CharCursor : NumericTag<char>
{
    /// <summary>
    /// Chains to the array constructor with a TagArray built from the size alone, with no address.
    /// </summary>
    public CharCursor(TagName name, int size) : this(TagArray.Create(size), name)
    {
    }
    /// <summary>
    /// Same as the size-only constructor, but the TagArray is created at the given address.
    /// </summary>
    public CharCursor(Address address, TagName name, int size) : this(TagArray.Create(address, size), name)
    {
    }
    public CharCursor(TagArray array, TagName name) : base(array, name)
    {
    }
    /// <inheritdoc/>
    public override IPlcOperand WithName(Address address)
    {
        // A null address is rejected before the data type is inspected.
        ArgumentGuard.NotNull(address, StringResolver.GetString(1496447577), false);
        // A fixed data type returns this same instance; otherwise a new cursor is built on the
        // descriptor from WithAddress, keeping the current name.
        if (GetDataType().IsFixed())
            return this;
        else
            return new CharCursor((TagArray)(object)GetDataType().WithAddress(address), GetName());
    }
    /// <inheritdoc/>
    protected override Tag Wrap(TagDescriptor descriptor)
    {
        // Keeps the current name; a descriptor that is not a TagArray fails the cast with
        // InvalidCastException.
        return new CharCursor((TagArray)(object)descriptor, this.GetName());
    }
}
