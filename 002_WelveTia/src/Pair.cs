/*
 * Immutable two-value holder with value-based equality, so two instances with equal members work
 * interchangeably as dictionary or set keys.
 */
using System;
using System.Collections.Generic;

internal sealed class Pair<TFirst, TSecond>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TFirst first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TSecond second;

    [System.Diagnostics.DebuggerHidden]
    public Pair(TFirst first, TSecond second)
    {
        this.first = first;
        this.second = second;
    }

    public TFirst GetFirst()
    {
        return this.first;
    }

    public TSecond GetSecond()
    {
        return this.second;
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // The as-cast yields null for any other type, including Pairs with different type
        // arguments, so those never compare equal.
        Pair<TFirst, TSecond> pair = obj as Pair<TFirst, TSecond>;
        // After the identity shortcut, each member is compared with its type's default comparer,
        // so Pair(1, "a") equals another Pair(1, "a"), and two null members count as equal.
        return ((object)this == (object)pair) || ((pair != null) && System.Collections.Generic.EqualityComparer<TFirst>.Default.Equals(this.first, pair.first) && System.Collections.Generic.EqualityComparer<TSecond>.Default.Equals(this.second, pair.second));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // Combines both member hashes in order to stay consistent with Equals, and null members
        // hash without throwing.
        return (-990995738 + System.Collections.Generic.EqualityComparer<TFirst>.Default.GetHashCode(this.first)) * -1521134295 + System.Collections.Generic.EqualityComparer<TSecond>.Default.GetHashCode(this.second);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // The ?. calls pass null members to the format as null arguments instead of throwing.
        return string.Format((IFormatProvider)null, ResourceStrings2.GetString(-1955381575), this.first?.ToString(), this.second?.ToString());
    }
}
