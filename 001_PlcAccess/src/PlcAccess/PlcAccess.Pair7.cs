/*
 * Holds two values as an immutable pair with value equality, a matching hash code and a formatted
 * text form.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace PlcAccess
{
    internal sealed class Pair7<T0, T1>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 first;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T1 second;

        [DebuggerHidden]
        public Pair7(T0 first, T1 second)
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
            Pair7<T0, T1> other = obj as Pair7<T0, T1>;
            // Two pairs are equal when they are the same object, or when other has the same type
            // arguments and both components match under the default comparers. A null obj, or one
            // of another type, gives false.
            return ReferenceEquals(this, other)
                || other != null
                && EqualityComparer<T0>.Default.Equals(first, other.first)
                && EqualityComparer<T1>.Default.Equals(second, other.second);
        }

        [DebuggerHidden]
        public override int GetHashCode()
        {
            // Combines both component hashes so that pairs equal by Equals hash the same. The
            // default comparer handles null components.
            return (-1257416395 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
        }

        [DebuggerHidden]
        public override string ToString()
        {
            string format = StringResources.GetString(-1445219239);
            string firstText = first != null ? first.ToString() : null;
            string secondText = second != null ? second.ToString() : null;
            // Null components are passed as null, which string.Format shows as empty text. The
            // null provider means the current culture is used.
            return string.Format((IFormatProvider)null, format, firstText, secondText);
        }
    }
}
