/*
 * Immutable two-value holder with value equality. Both components are compared and hashed with
 * their default equality comparers, and ToString formats them through a resolved format string.
 */
using System.Diagnostics;

internal sealed class Pair2<T0, T1> {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerHidden]
    public Pair2(T0 e, T1 @as) {
        first = e;
        second = @as;
    }

    public T0 GetFirst() {
        return first;
    }

    public T1 GetSecond() {
        return second;
    }

    [DebuggerHidden]
    public override bool Equals(object e) {
        Pair2<T0, T1> @as = e as Pair2<T0, T1>;
        // True for the same reference; otherwise the argument must be a Pair2 with the same type
        // arguments and equal components, and two nulls count as equal.
        return this == @as || (@as != null && global::System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, @as.first) && global::System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, @as.second));
    }

    [DebuggerHidden]
    public override int GetHashCode() {
        // Adds the first hash to a seed, multiplies, then adds the second, so equal pairs hash
        // alike and swapping the components usually changes the hash.
        return (1154523424 + global::System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + global::System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [DebuggerHidden]
    public override string ToString() {
        return global::System.String.Format(null, StringResolver.GetString(1496445737), new object[2] {
            (first != null) ? first.ToString() : null,
            (second != null) ? second.ToString() : null
        });
    }
}
