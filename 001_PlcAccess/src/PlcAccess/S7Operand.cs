/*
 * Represents a data block operand, giving it equality and ordering on top of PlcOperand. Equals,
 * ==, the ordering operators and hashing all rest on the base comparison and hash, so two operands
 * are equal exactly when the base CompareTo returns 0. A string converts implicitly only when it
 * parses to a data block operand. The As methods build typed addresses inside this block at a
 * given offset.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using WelveTia.Advanced;

namespace PlcAccess
{
    [Serializable]
    internal sealed class S7Operand : PlcOperand, IEquatable<S7Operand>, IComparable<S7Operand>
    {
        [System.Diagnostics.DebuggerStepThrough]
        internal S7Operand(int number)
            : base(OperandType.DataBlock, number)
        {
        }

        [System.Diagnostics.DebuggerStepThrough]
        protected S7Operand(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator <(S7Operand left, S7Operand right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) < 0;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator <=(S7Operand left, S7Operand right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
            return left.CompareTo(right) <= 0;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator !=(S7Operand left, S7Operand right)
        {
            return !(left == right);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator ==(S7Operand left, S7Operand right)
        {
            if ((object)left == null)
            {
                return (object)right == null;
            }

            return left.Equals(right);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator >(S7Operand left, S7Operand right)
        {
            return right < left;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator >=(S7Operand left, S7Operand right)
        {
            return right <= left;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static implicit operator S7Operand(string value)
        {
            PlcOperand operand = PlcOperand.Parse(value);
            if (operand.Type != OperandType.DataBlock)
            {
                throw new FormatException(StringResources.GetString(-1445216760));
            }

            return (S7Operand)operand;
        }

        public override int CompareTo(object other)
        {
            return this.CompareTo(other as S7Operand);
        }

        public int CompareTo(S7Operand other)
        {
            return base.CompareTo((PlcOperand)other);
        }

        public override bool Equals(object other)
        {
            return this.Equals(other as S7Operand);
        }

        /// <summary>
        /// Defining equality through ordering keeps ==, Equals and CompareTo in agreement.
        /// </summary>
        public bool Equals(S7Operand other)
        {
            return this.CompareTo(other) == 0;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Each As method pairs this block with the offset in a new address object of the returned
        /// type.
        /// </summary>
        public ByteAddress AsBit(int offset)
        {
            return new ByteAddress(this, offset);
        }

        public PlcWordAddress AsByte(int offset)
        {
            return new PlcWordAddress(this, offset);
        }

        public PlcDWordAddress AsWord(int offset)
        {
            return new PlcDWordAddress(this, offset);
        }

        public LWordAddress AsCounter(int offset)
        {
            return new LWordAddress(this, offset);
        }
    }
}
