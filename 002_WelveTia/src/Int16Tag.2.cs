/// <summary>
/// Column of short values over a ShortDomain. Rebase returns this tag unchanged when its operand
/// has a fixed address, and otherwise creates a new tag whose domain is moved to the given address
/// under the same name. CreateFromOperand wraps an existing operand under the same name.
/// </summary>
internal sealed class Int16Tag : ColumnBase<short> {
    public Int16Tag(CacheKey name, int length) : this(ShortDomain.Create(length), name) {
    }
    public Int16Tag(Address address, CacheKey name, int length) : this(ShortDomain.Create(address, length), name) {
    }
    public Int16Tag(ShortDomain domain, CacheKey name) : base(domain, name) {
    }
    public override BoundNode Rebase(Address address) {
        Guard.NotNull((object)address, ResourceStrings2.GetString(-1955383936), false);
        if (Tag().HasFixedAddress()) {
            return this;
        }
        return new Int16Tag((ShortDomain)(object)Tag().WithAddress(address), TagName());
    }
    protected override TagBase CreateFromOperand(Address2 operand) {
        return new Int16Tag((ShortDomain)(object)operand, TagName());
    }
}
