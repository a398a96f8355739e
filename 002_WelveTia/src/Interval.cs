/*
 * Ordered pair of bounds over any comparable type, with inclusive containment and overlap tests
 * plus intersection and union. The public constructor demands that lower be strictly below upper,
 * while Intersect and Union go through a private unchecked constructor, so their results can have
 * equal bounds. Empty is the default value, with both bounds default(T).
 */
using System;
using System.Diagnostics;

internal struct Interval<T> : IEquatable<Interval<T>> where T : IComparable, IComparable<T>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly Interval<T> Empty;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T upper;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T lower;
    public Interval(T lower, T upper)
    {
        ArgumentGuard.ValidateNotNull(lower, StringTable.GetString(1156711717), false);
        ArgumentGuard.ValidateNotNull(upper, StringTable.GetString(1156711633), false);
        // Equal bounds are rejected too; for example, (3, 3) throws.
        if (lower.CompareTo(upper) >= 0)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetString(1156711647));
        }
        this.lower = lower;
        this.upper = upper;
    }
    private Interval(T lower, T upper, bool unchecked_)
    {
        this.lower = lower;
        this.upper = upper;
    }
    static Interval()
    {
        return;
    }
    public T UpperBound()
    {
        return upper;
    }
    /// <summary>
    /// True for Empty, but also for any interval whose bounds both equal default(T), such as the
    /// intersection of (-1, 0) and (0, 1) for int, so it cannot tell those apart.
    /// </summary>
    public bool IsZero()
    {
        return object.Equals(LowerBound(), default(T)) && object.Equals(UpperBound(), default(T));
    }
    public T LowerBound()
    {
        return lower;
    }
    public static bool operator ==(Interval<T> left, Interval<T> right)
    {
        return object.Equals((object)left.LowerBound(), (object)right.LowerBound()) && object.Equals((object)left.UpperBound(), (object)right.UpperBound());
    }
    public static bool operator !=(Interval<T> left, Interval<T> right)
    {
        return !(left == right);
    }
    /// <summary>
    /// Takes the larger lower bound and the smaller upper bound. Touching intervals count as
    /// overlapping, so (1, 3) and (3, 5) give (3, 3), which the public constructor would reject.
    /// </summary>
    public static Interval<T> Intersect(Interval<T> first, Interval<T> second)
    {
        if (!first.Overlaps(second))
        {
            return Interval<T>.Empty;
        }
        T start = first.LowerBound();
        if (start.CompareTo(second.LowerBound()) < 0)
        {
            start = second.LowerBound();
        }
        T end = first.UpperBound();
        if (end.CompareTo(second.UpperBound()) > 0)
        {
            end = second.UpperBound();
        }
        return new Interval<T>(start, end, true);
    }
    /// <summary>
    /// Takes the smaller lower bound and the larger upper bound whether or not the intervals
    /// overlap, so (1, 2) and (5, 6) give (1, 6), gap included.
    /// </summary>
    public static Interval<T> Union(Interval<T> first, Interval<T> second)
    {
        T start = first.LowerBound();
        if (start.CompareTo(second.LowerBound()) > 0)
        {
            start = second.LowerBound();
        }
        T end = first.UpperBound();
        if (end.CompareTo(second.UpperBound()) < 0)
        {
            end = second.UpperBound();
        }
        return new Interval<T>(start, end, true);
    }
    /// <summary>
    /// Both ends are inclusive: (1, 3) contains both 1 and 3.
    /// </summary>
    public bool ContainsValue(T value)
    {
        return LowerBound().CompareTo(value) <= 0 && UpperBound().CompareTo(value) >= 0;
    }
    public bool ContainsRange(Interval<T> other)
    {
        return LowerBound().CompareTo(other.LowerBound()) <= 0 && UpperBound().CompareTo(other.UpperBound()) >= 0;
    }
    public override bool Equals(object obj)
    {
        if (!(obj is Interval<T> other))
        {
            return false;
        }
        return Equals(other);
    }
    public bool Equals(Interval<T> other)
    {
        return object.Equals(LowerBound(), other.LowerBound()) && object.Equals(UpperBound(), other.UpperBound());
    }
    public override int GetHashCode()
    {
        // XOR of the two bound hashes; null bounds contribute nothing.
        int hash = 0;
        if (LowerBound() != null)
        {
            hash ^= LowerBound().GetHashCode();
        }
        if (UpperBound() != null)
        {
            hash ^= UpperBound().GetHashCode();
        }
        return hash;
    }
    public bool Overlaps(Interval<T> other)
    {
        return LowerBound().CompareTo(other.UpperBound()) <= 0 && other.LowerBound().CompareTo(UpperBound()) <= 0;
    }
    public override string ToString()
    {
        return StringTable.GetString(1156711620) + LowerBound().ToString() + StringTable.GetString(1156711670) + UpperBound().ToString() + StringTable.GetString(1156711649);
    }
}
