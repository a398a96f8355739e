/*
 * Holds two read-only values and compares, hashes and formats pairs by those values rather than by
 * reference.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class Pair3<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerHidden]
    public Pair3(T0 first, T1 second)

    {
        this.first = first;

        this.second = second;
    }

    public T0 GetFirst()
    {
        return this.first;
    }

    public T1 GetSecond()
    {
        return this.second;
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        var tuple = obj as Pair3<T0, T1>;
        // The same reference counts as equal at once; otherwise the as-cast gives null for any
        // other type, and both parts go through their default comparers.
        return (object)this == (object)tuple || (tuple != null && EqualityComparer<T0>.Default.Equals(this.first, tuple.first) && EqualityComparer<T1>.Default.Equals(this.second, tuple.second));
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // Built from both parts' default-comparer hashes, so pairs that are equal under Equals
        // always hash alike.
        return (-1320758753 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295
            + EqualityComparer<T1>.Default.GetHashCode(this.second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        // Fills a format string looked up through StringResolver; a null part becomes a null
        // argument, which is written as empty text.
        return string.Format(
            null,

            StringResolver.GetString(1596913450),

            new object[]
            {
                (object)(this.first?.ToString()),
                (object)(this.second?.ToString())
            });
    }
}
