/*
 * Holds two values, fixed at construction, as an immutable pair that compares, hashes and prints
 * by content, so two separately built pairs with equal parts count as equal keys.
 */
using System.Diagnostics;

internal sealed class Pair6<T0, T1>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 second;

	[DebuggerHidden]
	public Pair6(T0 first, T1 second)
	{
		this.first = first;
        this.second = second;
    }

    public T0 GetFirst() { return first; }

    public T1 GetSecond() { return second; }

    [DebuggerHidden]
    public override bool Equals(object value)
	{
        // The as-cast turns an object of any other type, including a pair with different type
        // arguments, into null, so the method returns false instead of throwing.
        Pair6<T0, T1> obj = value as Pair6<T0, T1>;
		return (object)this == (object)obj || (obj != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, obj.first) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, obj.second));
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Runs unchecked, so overflow wraps rather than throws; only the first hash is multiplied,
		// so swapping the two values normally changes the result.
		return (1154523424 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		string str = StringTable.Get(1156719590);
        object[] objects = new object[2];
        object[] obj = objects;
        int index = 0;
        T0 val = first;
        // Null elements reach the format as null rather than throwing.
        obj[index] = (object)(val != null ? val.ToString() : (string)null);
        object[] objArray = objects;
        int index1 = 1;
        T1 val1 = second;
        objArray[index1] = (object)(val1 != null ? val1.ToString() : (string)null);
        return string.Format((System.IFormatProvider)null, str, objects);
    }
}
