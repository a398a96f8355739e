/// <summary>
/// Column of uint values over a UIntDomain. Rebase returns this tag unchanged when its operand has
/// a fixed address, and otherwise creates a new tag whose domain is moved to the given address
/// under the same name. CreateFromOperand wraps an existing operand under the same name.
/// </summary>
internal sealed class UInt32Tag : ColumnBase<uint> {
    public UInt32Tag(CacheKey name, int length) : this(UIntDomain.Create(length), name) {
    }
    public UInt32Tag(Address address, CacheKey name, int length) : this(UIntDomain.Create(address, length), name) {
    }
    public UInt32Tag(UIntDomain domain, CacheKey name) : base(domain, name) {
    }
    public override BoundNode Rebase(Address address) {
        Guard.NotNull((object)address, ResourceStrings2.GetString(-1955383936), false);
        if (Tag().HasFixedAddress()) {
            return this;
        }
        return new UInt32Tag((UIntDomain)(object)Tag().WithAddress(address), TagName());
    }
    protected override TagBase CreateFromOperand(Address2 operand) {
        return new UInt32Tag((UIntDomain)(object)operand, TagName());
    }
}
