/*
 * Models an address whose raw type is fixed at Byte, with ordering and equality layered over the
 * base PlcAddress comparison. Equals, the comparison operators and GetHashCode all go through
 * base.CompareTo and base.GetHashCode, so two byte addresses are equal exactly when the base
 * comparison returns zero. A string converts implicitly by parsing it as any address and rejecting
 * results of another raw type. WithBitNumber turns a byte address into a bit address on the same
 * operand and byte.
 */
using System;
using WelveTia.Advanced;
using System.Runtime.Serialization;
using System.Diagnostics;

namespace PlcAccess
{
    [Serializable]
    internal sealed class ByteAddress
        : PlcAddress,
        IEquatable<ByteAddress>, IComparable<ByteAddress>
    {
        [DebuggerStepThrough]
        public ByteAddress(PlcOperand operand, int byteNumber)
            : base(operand, PlcRawType.Byte, byteNumber)
        {
        }

        [DebuggerStepThrough]
        public ByteAddress(OperandType operand, int compilerString, int montage)
            : base(operand, compilerString, PlcRawType.Byte, montage)
        {
        }

        [DebuggerStepThrough]
        public ByteAddress(OperandType operand, int compilerString)
            : base(operand, PlcRawType.Byte, compilerString)
        {
        }

        private ByteAddress(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// The left operand must be non-null; a null left side throws through Guard2 rather than
        /// comparing.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(ByteAddress left, ByteAddress right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) < 0;
        }

        [DebuggerStepThrough]
        public static bool operator <=(ByteAddress left, ByteAddress right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) <= 0;
        }

        [DebuggerStepThrough]
        public static bool operator !=(ByteAddress left, ByteAddress right)
        {
            return !(left == right);
        }

        /// <summary>
        /// Reference checks come first so that two nulls are equal and a null never reaches Equals;
        /// the casts to object keep this from calling itself.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(ByteAddress left, ByteAddress right)
        {
            if ((object)left == null)
                return (object)right == null;
            return left.Equals(right);
        }

        /// <summary>
        /// Implemented by swapping the operands into &lt;, so here it is the right operand that
        /// must be non-null.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(ByteAddress left, ByteAddress right)
        {
            return (right < left);
        }

        [DebuggerStepThrough]
        public static bool operator >=(ByteAddress left, ByteAddress right)
        {
            return (right <= left);
        }

        /// <summary>
        /// A string that parses to, for example, a word address throws FormatException instead of
        /// being returned.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator ByteAddress(string s)
        {
            PlcAddress addr = PlcAddress.Parse(s);
            if (addr.RawType != PlcRawType.Byte)
                throw new FormatException(StringResources.GetString(-1445216917));
            return (ByteAddress)addr;
        }

        public BitAddress WithBitNumber(int bitNumber)
        {
            return new BitAddress(Operand, ByteNumber, bitNumber);
        }

        /// <summary>
        /// Any object that is not a ByteAddress reaches the typed overload as null.
        /// </summary>
        public override int CompareTo(object other)
        {
            return CompareTo(other as ByteAddress);
        }

        public int CompareTo(ByteAddress other)
        {
            return base.CompareTo((PlcAddress)other);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ByteAddress);
        }

        public bool Equals(ByteAddress plc)
        {
            return CompareTo(plc) == 0;
        }

        /// <summary>
        /// Delegates to the base so hash codes stay consistent with the base comparison that Equals
        /// relies on.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
