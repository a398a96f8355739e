/*
 * Holds two read-only values with value-based equality, a combined hash code and text such as
 * "(1,a)".
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace PlcAccess
{
	internal sealed class Pair2<T0, T1>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T0 first;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly T1 second;

		[DebuggerHidden]
		public Pair2(T0 item0, T1 item1)
		{
			first = item0;
			second = item1;
		}

		public T0 First() => first;

		public T1 Second() => second;

		[DebuggerHidden]
		public override bool Equals(object obj) => ReferenceEquals(this, obj)
												|| obj is Pair2<T0, T1> other
												&& EqualityComparer<T0>.Default.Equals(first, other.first)
												&& EqualityComparer<T1>.Default.Equals(second, other.second);

		[DebuggerHidden]
		public override int GetHashCode() => (((449845764 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295) + EqualityComparer<T1>.Default.GetHashCode(second));

		[DebuggerHidden]
		public override string ToString() => $"({first},{second})";
	}
}
