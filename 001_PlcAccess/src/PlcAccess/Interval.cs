/*
 * Describes a closed range between two comparable values, with value equality, and combines ranges
 * by intersection and union. The public constructor requires the start to be strictly below the
 * end. Intersect and Union build their results through a private constructor that skips that
 * check, so a result may have equal bounds. The default value, exposed as Empty, has both bounds
 * at default(T0) and is what Intersect returns for ranges that do not meet.
 */
using System;
using System.Diagnostics;

namespace PlcAccess
{
    internal struct Interval<T0> : IEquatable<Interval<T0>> where T0 : IComparable, IComparable<T0>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly Interval<T0> Empty;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 end;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 start;

        public Interval(T0 minValue, T0 maxValue)
        {
            Guard2.EnsureNotNull(minValue, "minValue", false);
            Guard2.EnsureNotNull(maxValue, "maxValue", false);
            // Equal bounds are rejected too, so [3, 3] cannot be built here even though Intersect
            // can return it.
            if (minValue.CompareTo(maxValue) >= 0)
                throw new ArgumentOutOfRangeException("minValue");
            this.start = minValue;
            this.end = maxValue;
        }

        static Interval()
        {
        }

        /// <summary>
        /// The unused flag only tells this unchecked constructor apart from the public one.
        /// </summary>
        private Interval(T0 minValue, T0 maxValue, bool _)
        {
            this.start = minValue;
            this.end = maxValue;
        }

        public readonly T0 End() => this.end;

        public bool IsDefault() => object.Equals(this.Start(), default(T0)) && object.Equals(this.End(), default(T0));

        public readonly T0 Start() => this.start;

        public static bool operator ==(Interval<T0> left, Interval<T0> right) => object.Equals(left.Start(), right.Start()) && object.Equals(left.End(), right.End());

        public static bool operator !=(Interval<T0> left, Interval<T0> right) => !(left == right);

        public static Interval<T0> Intersect(Interval<T0> first, Interval<T0> second)
        {
            // Bounds are closed, so [1, 3] and [3, 5] overlap and intersect to [3, 3].
            if (!first.Overlaps(second))
                return Interval<T0>.Empty;
            T0 lower = first.Start();
            if (lower.CompareTo(second.Start()) < 0)
                lower = second.Start();
            T0 upper = first.End();
            if (upper.CompareTo(second.End()) > 0)
                upper = second.End();
            return new Interval<T0>(lower, upper, true);
        }

        public static Interval<T0> Union(Interval<T0> first, Interval<T0> second)
        {
            // The result spans both inputs even when they are disjoint: [1, 2] and [5, 6] give [1,
            // 6].
            T0 lower = first.Start();
            if (lower.CompareTo(second.Start()) > 0)
                lower = second.Start();
            T0 upper = first.End();
            if (upper.CompareTo(second.End()) < 0)
                upper = second.End();
            return new Interval<T0>(lower, upper, true);
        }

        public bool Contains(T0 value) => this.Start().CompareTo(value) <= 0 && this.End().CompareTo(value) >= 0;

        public bool Includes(Interval<T0> other) => this.Start().CompareTo(other.Start()) <= 0 && this.End().CompareTo(other.End()) >= 0;

        public override bool Equals(object obj) => obj is Interval<T0> && this.Equals((Interval<T0>)obj);

        public bool Equals(Interval<T0> other) => object.Equals(this.Start(), other.Start()) && object.Equals(this.End(), other.End());

        public override int GetHashCode()
        {
            // XOR of the two bound hashes. Null bounds add nothing, and swapped bounds give the
            // same hash, which equality still tells apart.
            int num = 0;
            T0 lower = this.Start();
            if (lower != null)
                num ^= lower.GetHashCode();
            T0 upper = this.End();
            if (upper != null)
                num ^= upper.GetHashCode();
            return num;
        }

        public bool Overlaps(Interval<T0> other) => this.Start().CompareTo(other.End()) <= 0 && other.Start().CompareTo(this.End()) <= 0;

        public override string ToString() => "MinValue = " + this.Start().ToString() + " MaxValue = " + this.End().ToString() + "";
    }
}
