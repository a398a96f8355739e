/// <summary>
/// Immutable key and value pair with the same equality and hashing scheme as ValuePair but a
/// separate type. A NamePair therefore never equals a ValuePair holding the same data.
/// </summary>
internal sealed class NamePair<TKey, TValue> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TKey key;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TValue value;
    [System.Diagnostics.DebuggerHidden]
    public NamePair(TKey key, TValue value) {
        this.key = key;
        this.value = value;
    }
    public TKey GetKey() {
        return this.key;
    }
    public TValue GetValue() {
        return this.value;
    }
    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj) {
        NamePair<TKey, TValue> other = obj as NamePair<TKey, TValue>;
        // Identity first, then per-member default equality; null or foreign objects are unequal.
        return (object)this == (object)other || other != null && System.Collections.Generic.EqualityComparer<TKey>.Default.Equals(this.key, other.key) && System.Collections.Generic.EqualityComparer<TValue>.Default.Equals(this.value, other.value);
    }
    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode() {
        // The seed differs from ValuePair's, but the combining step is the same, so equal pairs
        // always hash alike.
        return (127352934 + System.Collections.Generic.EqualityComparer<TKey>.Default.GetHashCode(this.key)) * -1521134295 + System.Collections.Generic.EqualityComparer<TValue>.Default.GetHashCode(this.value);
    }
    [System.Diagnostics.DebuggerHidden]
    public override string ToString() {
        string format = StringResolver.GetString(1596913304);
        object[] arguments = new object[2];
        TKey keyValue = this.key;
        // Members are formatted with their own ToString; nulls render as empty text.
        arguments[0] = keyValue != null ? keyValue.ToString() : null;
        TValue valueValue = this.value;
        arguments[1] = valueValue != null ? valueValue.ToString() : null;
        return string.Format((System.IFormatProvider)null, format, arguments);
    }
}
