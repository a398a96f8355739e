using System;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1063:Implement IDisposable Correctly", Justification = "<Pending>")]
internal sealed class Triple<T0, T1, T2>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 value0;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 value1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 value2;

    [System.Diagnostics.DebuggerHidden]
    public Triple(T0 value0, T1 value1, T2 value2)
    {
        this.value0 = value0;
        this.value1 = value1;
        this.value2 = value2;
    }

    public T0 GetFirst() => this.value0;

    public T1 GetSecond() => this.value1;

    public T2 GetThird() => this.value2;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // A reference check comes first. After that, all three components must match under
        // EqualityComparer.Default, checked in order, and the check stops at the first mismatch.
        return this == (obj as Triple<T0, T1, T2>) 
            || ((obj as Triple<T0, T1, T2>) != null
            && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.value0, ((Triple<T0, T1, T2>)obj).value0)
            && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.value1, ((Triple<T0, T1, T2>)obj).value1)
            && System.Collections.Generic.EqualityComparer<T2>.Default.Equals(this.value2, ((Triple<T0, T1, T2>)obj).value2));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // Each component's hash is folded in with the same multiplier, starting from a seed
        // specific to this type, so the order of the components matters.
        int hashCode = -1963049023 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.value0);
        hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.value1);
        return hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(this.value2);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // The text lists the three getter names with their values, in order.
        return $"{{ {nameof(GetFirst)} = {this.value0}, {nameof(GetSecond)} = {this.value1}, {nameof(GetThird)} = {this.value2} }}";
    }
}
