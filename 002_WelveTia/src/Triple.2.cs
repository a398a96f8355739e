/*
 * Immutable three-value holder that works like Pair with a third member added, giving value-based
 * equality and hashing. Instances holding equal members in the same positions are interchangeable
 * as keys.
 */
using System;
using System.Collections.Generic;

internal sealed class Triple<TFirst, TSecond, TThird>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TFirst first;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TSecond second;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly TThird third;

    [System.Diagnostics.DebuggerHidden]
    public Triple(TFirst first, TSecond second, TThird third)
    {
        this.first = first;
        this.second = second;
        this.third = third;
    }

    public TFirst GetFirst()
    {
        return this.first;
    }

    public TSecond GetSecond()
    {
        return this.second;
    }

    public TThird GetThird()
    {
        return this.third;
    }

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // Any other type, including Triples with different type arguments, becomes null here and
        // therefore compares unequal.
        Triple<TFirst, TSecond, TThird> triple = obj as Triple<TFirst, TSecond, TThird>;
        // After the identity check, the && chain compares members left to right with their default
        // comparers and stops at the first mismatch, so comparing (1, 2, 3) with (9, 2, 3) never
        // looks past the first member.
        return ((object)this == (object)triple) || ((((triple != null) && System.Collections.Generic.EqualityComparer<TFirst>.Default.Equals(this.first, triple.first)) && System.Collections.Generic.EqualityComparer<TSecond>.Default.Equals(this.second, triple.second)) && System.Collections.Generic.EqualityComparer<TThird>.Default.Equals(this.third, triple.third));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // Each partial result is multiplied before the next member's hash is added, so position
        // matters and (1, 2, 3) and (3, 2, 1) usually hash differently, while equal Triples always
        // get equal hashes.
        return (((-1963049023 + System.Collections.Generic.EqualityComparer<TFirst>.Default.GetHashCode(this.first)) * -1521134295) + System.Collections.Generic.EqualityComparer<TSecond>.Default.GetHashCode(this.second)) * -1521134295 + System.Collections.Generic.EqualityComparer<TThird>.Default.GetHashCode(this.third);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // Null members reach the format call as null arguments rather than causing an exception.
        return string.Format((IFormatProvider)null, ResourceStrings2.GetString(-1955381450), this.first?.ToString(), this.second?.ToString(), this.third?.ToString());
    }
}
