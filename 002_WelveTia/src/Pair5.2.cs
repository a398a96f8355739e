/*
 * An immutable pair of two values with value equality, so two pairs holding equal items compare
 * equal and hash alike.
 */
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair5<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerHidden]
    public Pair5(T0 item1, T1 item2)
    {
        this.first = item1;
        this.second = item2;
    }

    public T0 GetFirst()
    {
        return first;
    }

    public T1 GetSecond()
    {
        return second;
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        var tuple = obj as Pair5<T0, T1>;
        // The same reference short-circuits to true; otherwise the cast gives null for any other
        // type, including pairs with different type arguments, which yields false.
        return ((object)this == (object)tuple || (tuple != null && EqualityComparer<T0>.Default.Equals(first, tuple.first) && EqualityComparer<T1>.Default.Equals(second, tuple.second)));
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // Mixes both items' default hashes, so pairs that are equal under Equals get equal codes;
        // null items are allowed.
        return (108047622 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        return string.Format(null, ResourceStrings2.GetString(-1955381249), new object[] { first?.ToString(), second?.ToString() });
    }
}
