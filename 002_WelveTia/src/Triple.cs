/// <summary>
/// Holds three values that never change after construction and compares by value: two triples are
/// equal when each pair of items is equal under the default comparer. ToString formats the three
/// items with a null format provider and passes null for any item that is null.
/// </summary>
internal sealed class Triple<T0, T1, T2> {
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T0 first;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T1 second;
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly T2 third;
	[System.Diagnostics.DebuggerHidden]
	public Triple(T0 first, T1 second, T2 third) {
		this.first = first;
		this.second = second;
		this.third = third;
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

	[System.Diagnostics.DebuggerHidden]
	public override bool Equals(object obj) {
		Triple<T0, T1, T2> other = obj as Triple<T0, T1, T2>;
		// The reference check settles identical objects quickly. A null or differently typed obj
		// fails the as cast and returns false.
		return (object)this == (object)other || other != null && System.Collections.Generic.EqualityComparer<T0>.Default.Equals(first, other.first) && System.Collections.Generic.EqualityComparer<T1>.Default.Equals(second, other.second) && System.Collections.Generic.EqualityComparer<T2>.Default.Equals(third, other.third);
	}

	[System.Diagnostics.DebuggerHidden]
	public override int GetHashCode() {
		// Mixes the three hashes with a seed and a multiplier so that the order of the items
		// changes the result. Null items hash to 0 through the default comparer, and overflow
		// wraps unless the build turns on checked arithmetic.
		return ((-1963049023 + System.Collections.Generic.EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + System.Collections.Generic.EqualityComparer<T1>.Default.GetHashCode(second)) * -1521134295 + System.Collections.Generic.EqualityComparer<T2>.Default.GetHashCode(third);
	}

	[System.Diagnostics.DebuggerHidden]
	public override string ToString() {
		string format = StringTable.aqh(1156719192);
		object[] values = new object[3];
		// A null item becomes a null argument, which string.Format renders as empty text.
		values[0] = first != null ? first.ToString() : null;
		values[1] = second != null ? second.ToString() : null;
		values[2] = third != null ? third.ToString() : null;
		return string.Format((System.IFormatProvider)null, format, values);
	}
}
