/*
 * An immutable two-value holder with value equality, so pairs can serve as dictionary keys or be
 * compared component by component. Both parts are fixed at construction.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
namespace PlcAccess
{
	internal sealed class Pair4<T0, T1>
	{
		[DebuggerHidden]
		public Pair4(T0 first, T1 second)
		{
			this.first = first;
			this.second = second;
		}
		public T0 First()
		{
			return this.first;
		}
		public T1 Second()
		{
			return this.second;
		}
		[DebuggerHidden]
		public override bool Equals(object obj)
		{
			Pair4<T0, T1> pair = obj as Pair4<T0, T1>;
			// Two pairs are equal when they are the same instance or both components match under
			// their default comparers. Null or another type gives false.
			return this == pair || (pair != null && EqualityComparer<T0>.Default.Equals(this.first, pair.first) && EqualityComparer<T1>.Default.Equals(this.second, pair.second));
		}
		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The two component hashes are combined with fixed multipliers, so their order affects
			// the result.
			return (-1320758753 + EqualityComparer<T0>.Default.GetHashCode(this.first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(this.second);
		}
		[DebuggerHidden]
		public override string ToString()
		{
			string format = StringResources.GetString(-1445219164);
			// A null component is passed to the format as null rather than calling ToString on it.
			object[] args = new object[]
			{
				(this.first != null) ? this.first.ToString() : null,
				(this.second != null) ? this.second.ToString() : null
			};
			return string.Format(null, format, args);
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 first;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T1 second;
	}
}
