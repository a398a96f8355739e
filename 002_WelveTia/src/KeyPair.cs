/*
 * An immutable pair of two values with equality and hashing by value, so it can serve as a
 * dictionary key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

internal sealed class KeyPair<T0, T1>
{
	[DebuggerHidden]
	public KeyPair(T0 first, T1 second)
	{
		this.first = first;
		this.second = second;
	}

	public T0 GetFirst()
	{
		return this.first;
	}

	public T1 GetSecond()
	{
		return this.second;
	}

	[DebuggerHidden]
	public override bool Equals(object other)
	{
		KeyPair<T0, T1> pair = other as KeyPair<T0, T1>;
		// With no == overload on this class, this == pair is a reference check that short-cuts
		// identical instances; otherwise both parts are compared with the default comparers.
		return this == pair || (pair != null && EqualityComparer<T0>.Default.Equals(this.first, pair.first) && EqualityComparer<T1>.Default.Equals(this.second, pair.second));
	}

	[DebuggerHidden]
	public override int GetHashCode()
	{
		// Combines both hashes by multiply-and-add; overflow wraps because C# arithmetic is
		// unchecked by default.
		return (108047622 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.second);
	}

	[DebuggerHidden]
	public override string ToString()
	{
		string format = StringTable.Get(1156719249);
		object[] args = new object[2];
		T0 firstValue = this.first;
		// A null part is passed as null, which string.Format renders as empty text.
		args[0] = ((firstValue != null) ? firstValue.ToString() : null);
		T1 secondValue = this.second;
		args[1] = ((secondValue != null) ? secondValue.ToString() : null);
		return string.Format(null, format, args);
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T0 first;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly T1 second;
}
