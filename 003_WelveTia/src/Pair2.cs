using System;
using System.Collections.Generic;

[System.Diagnostics.CodeAnalysis.SuppressMessage("Design", "CA1063:Implement IDisposable Correctly", Justification = "<Pending>")]
internal sealed class Pair2<T0, T1>
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T0 value0;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private readonly T1 value1;

    [System.Diagnostics.DebuggerHidden]
    public Pair2(T0 value0, T1 value1)
    {
        this.value0 = value0;
        this.value1 = value1;
    }

    public T0 GetFirst() => this.value0;

    public T1 GetSecond() => this.value1;

    [System.Diagnostics.DebuggerHidden]
    public override bool Equals(object obj)
    {
        // A reference check comes first. After that, two pairs are equal only when both are the
        // same type and each component matches under EqualityComparer.Default, which allows null
        // components.
        return this == (obj as Pair2<T0, T1>) 
            || ((obj as Pair2<T0, T1>) != null
            && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(this.value0, ((Pair2<T0, T1>)obj).value0)
            && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(this.value1, ((Pair2<T0, T1>)obj).value1));
    }

    [System.Diagnostics.DebuggerHidden]
    public override int GetHashCode()
    {
        // The hash code combines the components with a fixed seed and a multiplier, so swapping
        // the first and second values generally gives a different hash.
        int hashCode = 108047622 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(this.value0);
        return hashCode * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(this.value1);
    }

    [System.Diagnostics.DebuggerHidden]
    public override string ToString()
    {
        // The text shows the getter names followed by their values, for example "{ GetFirst = 1,
        // GetSecond = 2 }".
        return $"{{ {nameof(GetFirst)} = {this.value0}, {nameof(GetSecond)} = {this.value1} }}";
    }
}
