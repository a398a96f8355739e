/*
 * Immutable four-value holder that follows the pair type. Each component is compared and hashed
 * with its default comparer, and ToString passes all four through a resolved format string.
 */
using System.Diagnostics;

internal sealed class Quadruple<T0, T1, T2, T3> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T2 third;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T3 fourth;

    [DebuggerHidden]
    public Quadruple(T0 e, T1 @as, T2 by, T3 @do) {
        first = e;
        second = @as;
        third = by;
        fourth = @do;
    }

    public T0 GetFirst() {
        return first;
    }

    public T1 GetSecond() {
        return second;
    }

    public T2 GetThird() {
        return third;
    }

    public T3 GetFourth() {
        return fourth;
    }

    [DebuggerHidden]
    public override bool Equals(object e) {
        Quadruple<T0, T1, T2, T3> @as = e as Quadruple<T0, T1, T2, T3>;
        // True for the same reference, or for another Quadruple with identical type arguments
        // whose four components match pairwise in order. A null or differently typed argument
        // gives false.
        return this == @as || (@as != null && global::System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, @as.first) && global::System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, @as.second) && global::System.Collections.Generic.EqualityComparer<T2>.Default.Equals(third, @as.third) && global::System.Collections.Generic.EqualityComparer<T3>.Default.Equals(fourth, @as.fourth));
    }

    [DebuggerHidden]
    public override int GetHashCode() {
        // Folds the components left to right: seed plus first hash, times the multiplier, plus
        // second hash, and so on. Because of this, component order changes the result, and equal
        // quadruples still hash alike.
        return (((44099759 + global::System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(third)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<T3>.Default.GetHashCode(fourth);
    }

    [DebuggerHidden]
    public override string ToString() {
        // Null components are passed as null arguments, which String.Format renders as empty text.
        return global::System.String.Format(null, StringResolver.GetString(1496445601), new object[4] {
            (first != null) ? first.ToString() : null,
            (second != null) ? second.ToString() : null,
            (third != null) ? third.ToString() : null,
            (fourth != null) ? fourth.ToString() : null
        });
    }
}
