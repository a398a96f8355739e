using System;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1063:Implement IDisposable Correctly", Justification = "<Pending>")]
internal sealed class Quad<T0, T1, T2, T3>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 value0;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 value1;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T2 value2;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T3 value3;

    [System.Diagnostics.DebuggerHidden]
    public Quad(T0 value0, T1 value1, T2 value2, T3 value3)
    {
        this.value0 = value0;
        this.value1 = value1;
        this.value2 = value2;
        this.value3 = value3;
    }

    public T0 GetFirst() => this.value0;

    public T1 GetSecond() => this.value1;

    public T2 GetThird() => this.value2;

    public T3 GetFourth() => this.value3;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // A reference check comes first. After that, all four components must match under
        // EqualityComparer.Default, and a null obj fails the second check.
        return this == (obj as Quad<T0, T1, T2, T3>) 
            || ((obj as Quad<T0, T1, T2, T3>) != null
            && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.value0, ((Quad<T0, T1, T2, T3>)obj).value0)
            && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.value1, ((Quad<T0, T1, T2, T3>)obj).value1)
            && System.Collections.Generic.EqualityComparer<T2>.Default.Equals(this.value2, ((Quad<T0, T1, T2, T3>)obj).value2)
            && System.Collections.Generic.EqualityComparer<T3>.Default.Equals(this.value3, ((Quad<T0, T1, T2, T3>)obj).value3));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // The seed differs from those used by the pair and triple types, and each component is
        // multiplied in turn, so the result depends on the order of the components.
        int hashCode = 44099759 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.value0);
        hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.value1);
        hashCode = hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(this.value2);
        return hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<T3>.Default.GetHashCode(this.value3);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // The text lists the four getter names with their values, in order.
        return $"{{ {nameof(GetFirst)} = {this.value0}, {nameof(GetSecond)} = {this.value1}, {nameof(GetThird)} = {this.value2}, {nameof(GetFourth)} = {this.value3} }}";
    }
}
