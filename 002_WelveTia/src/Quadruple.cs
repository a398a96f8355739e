/*
 * Holds four values of independent types as one immutable object. Equality and hash code cover all
 * four items in order, so an instance can act as a composite key in hashed collections.
 */
using System;
using System.Collections.Generic;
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
    public Quadruple(T0 first, T1 second, T2 third, T3 fourth) {
        this.first = first;
        this.second = second;
        this.third = third;
        this.fourth = fourth;
    }
    public T0 GetFirst() {
        return this.first;
    }
    public T1 GetSecond() {
        return this.second;
    }
    public T2 GetThird() {
        return this.third;
    }
    public T3 GetFourth() {
        return this.fourth;
    }
    [DebuggerHidden]
    public override Boolean Equals(Object obj) {
        Quadruple<T0, T1, T2, T3> other = (obj as Quadruple<T0, T1, T2, T3>);
        // Reference equality is tested first, so comparing an instance with itself returns at
        // once. Otherwise a null or differently typed argument (the as cast yields null) gives
        // false, and each item is compared with its type's default equality comparer.
        Boolean flag = ((Object)(this) == (other));
        if ((flag == false)) {
            flag = (other != null) && (EqualityComparer<T0>.Default.Equals(this.first, other.first)) && (EqualityComparer<T1>.Default.Equals(this.second, other.second)) && (EqualityComparer<T2>.Default.Equals(this.third, other.third)) && (EqualityComparer<T3>.Default.Equals(this.fourth, other.fourth));
        }
        return flag;
    }
    [DebuggerHidden]
    public override Int32 GetHashCode() {
        // The running value is multiplied by -1521134295 before each next item's hash is added, so
        // the order of the items affects the result.
        return ((((((44099759 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295) + EqualityComparer<T1>.Default.GetHashCode(this.second)) * -1521134295) + EqualityComparer<T2>.Default.GetHashCode(this.third)) * -1521134295) + EqualityComparer<T3>.Default.GetHashCode(this.fourth);
    }
    [DebuggerHidden]
    public override String ToString() {
        String format = "({0}, {1}, {2}, {3})";
        Object[] values = new Object[4];
        // Null items stay null, and String.Format renders a null argument as empty text, so items
        // 1, null, x, 2 format as (1, , x, 2).
        values[0] = (this.first != null) ? this.first.ToString() : null;
        values[1] = (this.second != null) ? this.second.ToString() : null;
        values[2] = (this.third != null) ? this.third.ToString() : null;
        values[3] = (this.fourth != null) ? this.fourth.ToString() : null;
        String str = String.Format((IFormatProvider)null, format, values);
        return str;
    }
}
