/*
 * Models an address whose raw type is fixed at LWord, built the same way as the byte address.
 * Ordering and equality all funnel into base.CompareTo, so two long-word addresses are equal
 * exactly when the base comparison returns zero, and GetHashCode defers to the base to stay
 * consistent with that. The implicit string conversion parses any address and throws
 * FormatException unless the result is an LWord address.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using WelveTia.Advanced;

namespace PlcAccess
{
    [Serializable]
    internal sealed class LWordAddress
        : PlcAddress,
        IEquatable<LWordAddress>, IComparable<LWordAddress>
    {
        [DebuggerStepThrough]
        public LWordAddress(PlcOperand operand, int byteNumber)
            : base(operand, PlcRawType.LWord, byteNumber)
        {
        }

        /// <summary>
        /// Forwards number and byteNumber to the base together with the fixed LWord raw type.
        /// </summary>
        [DebuggerStepThrough]
        public LWordAddress(OperandType operand, int number, int byteNumber)
            : base(operand, number, PlcRawType.LWord, byteNumber)
        {
        }

        [DebuggerStepThrough]
        public LWordAddress(OperandType operand, int byteNumber)
            : base(operand, PlcRawType.LWord, byteNumber)
        {
        }

        private LWordAddress(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Guard2 rejects a null left operand, so ordering against null throws instead of returning
        /// false.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(LWordAddress left, LWordAddress right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) < 0;
        }

        [DebuggerStepThrough]
        public static bool operator <=(LWordAddress left, LWordAddress right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) <= 0;
        }

        [DebuggerStepThrough]
        public static bool operator !=(LWordAddress left, LWordAddress right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Two nulls compare equal; casting to object keeps this from calling itself.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(LWordAddress left, LWordAddress right)
        {
            if ((object)left == null)
                return (object)right == null;
            return left.Equals(right);
        }

        /// <summary>
        /// Swaps the operands into &lt;, which makes the right operand the one that must be
        /// non-null.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(LWordAddress left, LWordAddress right)
        {
            return (right < left);
        }

        [DebuggerStepThrough]
        public static bool operator >=(LWordAddress left, LWordAddress right)
        {
            return (right <= left);
        }

        [DebuggerStepThrough]
        public static implicit operator LWordAddress(string s)
        {
            PlcAddress addr = PlcAddress.Parse(s);
            if (addr.RawType != PlcRawType.LWord)
                throw new FormatException(StringResources.GetString(-1445222857));
            return (LWordAddress)addr;
        }

        /// <summary>
        /// An argument that is not an LWordAddress, including an address of another raw type,
        /// reaches the typed overload as null.
        /// </summary>
        public override int CompareTo(object other)
        {
            return CompareTo(other as LWordAddress);
        }

        public int CompareTo(LWordAddress other)
        {
            return base.CompareTo((PlcAddress)other);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as LWordAddress);
        }

        public bool Equals(LWordAddress other)
        {
            return CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
