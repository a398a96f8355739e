/*
 * Holds a PLC address whose raw type is always Bit; every constructor passes PlcRawType.Bit to the
 * base. Equality and ordering both go through PlcAddress.CompareTo, so two addresses are equal
 * exactly when that comparison returns 0. The hash code comes from the base class, in line with
 * that equality. A string converts implicitly by parsing and rejecting any result that is not a
 * bit address.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using WelveTia.Advanced;
using PlcRawType = WelveTia.Advanced.PlcRawType;
namespace PlcAccess
{
    [Serializable]
    internal sealed class BitAddress : PlcAddress, IEquatable<BitAddress>, IComparable<BitAddress>
    {
        [DebuggerStepThrough]
        public BitAddress(PlcOperand operand, int byteNumber, int bitNumber)
        : base(operand, PlcRawType.Bit, byteNumber, bitNumber)
        {
        }
        [DebuggerStepThrough]
        public BitAddress(OperandType operandType, int operandNumber, int byteNumber, int bitNumber)
        : base(operandType, operandNumber, PlcRawType.Bit, byteNumber, bitNumber)
        {
        }
        [DebuggerStepThrough]
        public BitAddress(OperandType operandType, int byteNumber, int bitNumber)
        : base(operandType, PlcRawType.Bit, byteNumber, bitNumber)
        {
        }
        protected BitAddress(SerializationInfo info, StreamingContext context)
        : base(info, context)
        {
        }
        [DebuggerStepThrough]
        public static bool operator ==(BitAddress left, BitAddress right)
        {
            // Two nulls are equal, and a null and a non-null are not; otherwise Equals decides.
            if (object.ReferenceEquals(left, null))
            {
                return object.ReferenceEquals(right, null);
            }
            return left.Equals(right);
        }
        [DebuggerStepThrough]
        public static bool operator !=(BitAddress left, BitAddress right)
        {
            return !(left == right);
        }
        [DebuggerStepThrough]
        public static implicit operator BitAddress(string value)
        {
            // Exceptions from Parse pass through unchanged. The cast below relies on a Bit raw
            // type meaning the parsed object is a BitAddress.
            PlcAddress plcAddress = PlcAddress.Parse(value);
            if (plcAddress.RawType != PlcRawType.Bit)
            {
                throw new FormatException(StringResources.GetString(-1445217023));
            }
            return (BitAddress)plcAddress;
        }
        [DebuggerStepThrough]
        public static bool operator <(BitAddress left, BitAddress right)
        {
            // A null left operand throws through the guard. A null right operand reaches
            // CompareTo, and the base comparison decides.
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) < 0;
        }
        [DebuggerStepThrough]
        public static bool operator >(BitAddress left, BitAddress right)
        {
            // The operands are swapped, so here the right operand is the one checked for null; for
            // example, a > null becomes null < a and throws.
            return right < left;
        }
        [DebuggerStepThrough]
        public static bool operator <=(BitAddress left, BitAddress right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) <= 0;
        }
        [DebuggerStepThrough]
        public static bool operator >=(BitAddress left, BitAddress right)
        {
            return right <= left;
        }
        public override int CompareTo(object obj)
        {
            // A non-BitAddress object becomes null through as, and the base comparison handles it
            // as null.
            return CompareTo(obj as BitAddress);
        }
        public int CompareTo(BitAddress other)
        {
            return base.CompareTo((PlcAddress)other);
        }
        public override bool Equals(object obj)
        {
            return Equals(obj as BitAddress);
        }
        public bool Equals(BitAddress other)
        {
            // Basing Equals on CompareTo keeps equality and ordering in agreement.
            return CompareTo(other) == 0;
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
