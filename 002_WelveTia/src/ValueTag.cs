/// <summary>
/// Abstract tag base that stores one TValue alongside its operand and name, starting at
/// default(TValue) unless a value is given. The value is exposed typed, boxed through
/// IValueProvider, and in ToString.
/// </summary>
internal abstract class ValueTag<TValue> : TagBase, IValueProvider, BoundNode, IBindable<BoundNode>, IIndexable {
    private TValue storedValue;
    protected ValueTag(Address2 operand, CacheKey name) : this(operand, name, default(TValue)) {
    }
    protected ValueTag(Address2 operand, CacheKey name, TValue value) : base(operand, name) {
        storedValue = value;
    }
    public TValue GetStoredValue() {
        return storedValue;
    }
    protected void SetStoredValue(TValue value) {
        storedValue = value;
    }
    object IValueProvider.GetBoxedValue() {
        return storedValue;
    }
    public override string ToString() {
        object value = storedValue;
        // A null value is shown as a resource placeholder text. When the operand's name equals the
        // tag name, the text shows the address text; otherwise it shows the operand's full
        // ToString.
        if (value == null) {
            value = ResourceStrings2.GetString(-1955383854);
        }
        if (Tag().Name == TagName()) {
            return string.Format(ResourceStrings2.GetString(-1955384001), (object)Tag().GetAddressText(), (object)TagName(), value);
        }
        return string.Format(ResourceStrings2.GetString(-1955384027), (object)Tag().ToString(), (object)TagName(), value);
    }
}
