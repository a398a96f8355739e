/*
 * Holds an immutable pair; both fields are set only in the constructor. Equality compares both
 * elements with the default comparers, and the hash code combines both in order. ToString formats
 * both elements through a resource format string.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.CompilerServices;
namespace PlcAccess
{
    internal sealed class Pair5<T0, T1>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T0 first;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly T1 second;
        [DebuggerHidden]
        public Pair5(T0 first, T1 second)
        {
            this.first = first;
            this.second = second;
        }
        public T0 GetFirst()
        {
            return first;
        }
        public T1 GetSecond()
        {
            return second;
        }
        [DebuggerHidden]
        public override bool Equals(object obj)
        {
            Pair5<T0, T1> other = obj as Pair5<T0, T1>;
            // Pair5 defines no == operator, so this == other is a reference test that returns true
            // at once for the same instance. A null or differently typed obj gives false.
            return this == other || (other != null && EqualityComparer<T0>.Default.Equals(first, other.first) && EqualityComparer<T1>.Default.Equals(second, other.second));
        }
        [DebuggerHidden]
        public override int GetHashCode()
        {
            // The first element's hash, offset by a constant, is multiplied and then added to the
            // second element's hash, so order matters: (a, b) and (b, a) usually differ. A null
            // element hashes as 0, and overflow wraps.
            return (-990995738 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
        }
        [DebuggerHidden]
        public override string ToString()
        {
            // Null elements are passed as null, which string.Format writes as an empty string.
            return string.Format((IFormatProvider)null, StringResources.GetString(-1445219327), new object[]
            {
                first != null ? first.ToString() : null,
                second != null ? second.ToString() : null
            });
        }
    }
}
