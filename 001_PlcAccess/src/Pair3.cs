/// <summary>
/// An immutable pair of two values with value equality, so it can serve as a composite key in
/// hash-based lookups.
/// </summary>
internal sealed class Pair3<T0, T1>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [System.Diagnostics.DebuggerHidden]
    public Pair3(T0 first, T1 second)
    {
        this.first = first;
        this.second = second;
    }

    public T0 First()
    {
        return first;
    }

    public T1 Second()
    {
        return second;
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        Pair3<T0, T1> other = obj as Pair3<T0, T1>;
        // Equal when it is the same instance, or when the other object is a pair with the same
        // type arguments whose components match under the default comparers; null never matches.
        return (object)this == (object)other || other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, other.first) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, other.second);
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // Combines both component hashes, so equal pairs get equal hashes as Equals requires; a
        // null component contributes 0.
        return (-1257416395 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        string format = StringResolver.GetString(1496445760);
        object[] args = new object[2];
        // Null components are passed as null, which string.Format renders as an empty string.
        args[0] = first != null ? first.ToString() : null;
        args[1] = second != null ? second.ToString() : null;
        return string.Format((System.IFormatProvider)null, format, args);
    }
}
