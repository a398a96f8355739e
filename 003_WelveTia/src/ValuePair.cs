/// <summary>
/// Immutable pair with value equality on both members, which makes it usable as a dictionary key.
/// </summary>
internal sealed class ValuePair<TFirst, TSecond> {
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TFirst first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TSecond second;
    [System.Diagnostics.DebuggerHidden]
    public ValuePair(TFirst first, TSecond second) {
        this.first = first;
        this.second = second;
    }
    public TFirst GetFirst() {
        return this.first;
    }
    public TSecond GetSecond() {
        return this.second;
    }
    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj) {
        ValuePair<TFirst, TSecond> other = obj as ValuePair<TFirst, TSecond>;
        // Reference identity short-circuits the check. A null argument or one of another type
        // compares unequal.
        return (object)this == (object)other || other != null && System.Collections.Generic.EqualityComparer<TFirst>.Default.Equals(this.first, other.first) && System.Collections.Generic.EqualityComparer<TSecond>.Default.Equals(this.second, other.second);
    }
    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode() {
        // The hash combines both members with the default comparers, so it agrees with Equals.
        // Null members hash to zero.
        return (449845764 + System.Collections.Generic.EqualityComparer<TFirst>.Default.GetHashCode(this.first)) * -1521134295 + System.Collections.Generic.EqualityComparer<TSecond>.Default.GetHashCode(this.second);
    }
    [System.Diagnostics.DebuggerHidden]
    public override string ToString() {
        // The format text is fetched at run time and receives the two members as {0} and {1}.
        string format = StringResolver.GetString(1596913517);
        object[] arguments = new object[2];
        TFirst firstValue = this.first;
        // A null member is passed as a null argument, which string.Format renders as empty.
        arguments[0] = firstValue != null ? firstValue.ToString() : null;
        TSecond secondValue = this.second;
        arguments[1] = secondValue != null ? secondValue.ToString() : null;
        return string.Format((System.IFormatProvider)null, format, arguments);
    }
}
