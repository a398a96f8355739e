/*
 * Immutable holder for two values with value equality. Equals compares both items with their
 * default equality comparers, GetHashCode combines their hashes, and ToString formats both through
 * a resource format string, passing null for a null item.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PlcAccess
{
    /// <summary>
    ///   Represents a pair of values in an immutable structure.
    /// </summary>
    internal sealed class Pair6<T0, T1>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 _first;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T1 _second;

        [DebuggerHidden]
        public Pair6(T0 item0, T1 item1)
        {
            this._first = item0;
            this._second = item1;
        }

        public T0 First()
        {
            return this._first;
        }

        public T1 Second()
        {
            return this._second;
        }

        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            var tuple = obj as Pair6<T0, T1>;
            // Reference equality returns true at once. Otherwise obj must be a Pair6 with the same
            // type arguments, so a pair of other generic types never compares equal, even when it
            // holds equal values.
            return this == tuple
                || ((tuple != null)
                    && (EqualityComparer<T0>.Default.Equals(this._first, tuple._first))
                    && (EqualityComparer<T1>.Default.Equals(this._second, tuple._second)));
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Combines the two item hashes asymmetrically, so swapping the items usually changes
            // the hash. A null item hashes through the default comparer without throwing.
            return (EqualityComparer<T0>.Default.GetHashCode(this._first) + 1154523424) * -1521134295
                + EqualityComparer<T1>.Default.GetHashCode(this._second);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            return string.Format((IFormatProvider)null, StringResources.GetString(-1445219280), new object[2]
            {
          this._first != null ? this._first.ToString() : null,
          this._second != null ? this._second.ToString() : null
            });
        }
    }
}
