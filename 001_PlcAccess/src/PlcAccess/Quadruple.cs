/*
 * An immutable group of four values with value equality: two instances are equal when each
 * position is equal under its type's default comparer, and the hash combines the four hashes in
 * order. ToString formats the four values through a resource format string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;

namespace PlcAccess
{
	internal sealed class Quadruple<TFirst, TSecond, TThird, TFourth>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TFirst first;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TSecond second;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TThird third;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly TFourth fourth;

		[DebuggerHidden]
		public Quadruple(TFirst first, TSecond second, TThird third, TFourth fourth)
		{
			this.first = first;
			this.second = second;
			this.third = third;
			this.fourth = fourth;
		}

		public TFirst GetFirst()
		{
			return first;
		}

		public TSecond GetSecond()
		{
			return second;
		}

		public TThird GetThird()
		{
			return third;
		}

		public TFourth GetFourth()
		{
			return fourth;
		}

		[DebuggerHidden]
		public override bool Equals(object obj)
		{
			Quadruple<TFirst, TSecond, TThird, TFourth> other = obj as Quadruple<TFirst, TSecond, TThird, TFourth>;
			// The first test is reference equality, since no == operator is defined here; null or
			// an object of another type falls through to false.
			if (this == other || (other != null && EqualityComparer<TFirst>.Default.Equals(first, other.first) && EqualityComparer<TSecond>.Default.Equals(second, other.second) && EqualityComparer<TThird>.Default.Equals(third, other.third) && EqualityComparer<TFourth>.Default.Equals(fourth, other.fourth)))
			{
				return true;
			}
			return false;
		}

		[DebuggerHidden]
		public override int GetHashCode()
		{
			// The multiply-and-add runs unchecked and wraps on overflow. Position matters, so
			// swapping two values generally changes the hash, and a null value contributes its
			// comparer's hash of 0.
			return (((44099759 + EqualityComparer<TFirst>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<TSecond>.Default.GetHashCode(second)) * -1521134295 + EqualityComparer<TThird>.Default.GetHashCode(third)) * -1521134295 + EqualityComparer<TFourth>.Default.GetHashCode(fourth);
		}

		[DebuggerHidden]
		public override string ToString()
		{
			string format = StringResources.GetString(-1445218888);
			object[] values = new object[4];
			values[0] = first?.ToString();
			values[1] = second?.ToString();
			values[2] = third?.ToString();
			values[3] = fourth?.ToString();
			// A null provider means the current culture is used, and null values are formatted as
			// empty text.
			return string.Format(null, format, values);
		}
	}
}
