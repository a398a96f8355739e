/*
 * An immutable generic pair with value equality: two instances are equal when both elements match
 * under the default equality comparers, and the hash mixes both element hashes so that equal pairs
 * always hash alike.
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

	public T0 First()
	{
		return first;
	}

	public T1 Second()
	{
		return second;
	}

	[DebuggerHidden]
	public override bool Equals(object obj)
	{
		Pair3<T0, T1> other = obj as Pair3<T0, T1>;
		return object.ReferenceEquals(this, other) || (other != null && EqualityComparer<T0>.Default.Equals(first, other.first) && EqualityComparer<T1>.Default.Equals(second, other.second));
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// The first hash is folded in before the multiply and the second after it, so swapping the
		// two elements usually changes the result.
		return (-1320758753 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		string format = ResourceStrings2.GetString(-1955381732);
		object[] args = new object[2];
		T0 firstValue = first;
		// A null element becomes a null format argument rather than throwing.
		args[0] = firstValue != null ? firstValue.ToString() : null;
		T1 secondValue = second;
		args[1] = secondValue != null ? secondValue.ToString() : null;
		return string.Format((IFormatProvider)null, format, args);
	}
}
