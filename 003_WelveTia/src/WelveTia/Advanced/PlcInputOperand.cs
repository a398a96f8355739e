/*
 * An operand fixed to the Input operand type, with comparison operators typed to this class and
 * ordering, equality and hashing that defer to PlcOperand. Objects of other types become null
 * through an as-cast before the base comparison, so how they rank is up to PlcOperand. A string
 * converts by parsing a general operand and then requiring its type to be Input. Byte, Word and
 * DWord build addresses of the matching width at a byte offset in this operand's area.
 */
using WelveTia.Advanced;
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
namespace WelveTia.Advanced
{
    [Serializable]
    public class PlcInputOperand : PlcOperand, IEquatable<PlcInputOperand>, IComparable<PlcInputOperand>
    {
        [DebuggerStepThrough]
        internal PlcInputOperand() : base(PlcOperandType.Input)
        {
        }
        [DebuggerStepThrough]
        protected PlcInputOperand(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
        [DebuggerStepThrough]
        public static bool operator <(PlcInputOperand left, PlcInputOperand right)
        {
            // Only left is validated; right may be null and is handed to CompareTo.
            ArgumentGuard.ValidateNotNull(left, StringResolver.GetString(1596912271), false);
            return left.CompareTo(right) < 0;
        }
        [DebuggerStepThrough]
        public static bool operator <=(PlcInputOperand left, PlcInputOperand right)
        {
            ArgumentGuard.ValidateNotNull(left, StringResolver.GetString(1596912271), false);
            return left.CompareTo(right) <= 0;
        }
        [DebuggerStepThrough]
        public static bool operator !=(PlcInputOperand left, PlcInputOperand right)
        {
            return !(left == right);
        }
        [DebuggerStepThrough]
        public static bool operator ==(PlcInputOperand left, PlcInputOperand right)
        {
            // Reference-based null tests avoid recursing into this operator; two nulls compare
            // equal.
            if ((object) left == null)
            {
                return (object) right == null;
            }
            return left.Equals(right);
        }
        [DebuggerStepThrough]
        public static bool operator >(PlcInputOperand left, PlcInputOperand right)
        {
            return right < left;
        }
        [DebuggerStepThrough]
        public static bool operator >=(PlcInputOperand left, PlcInputOperand right)
        {
            return right <= left;
        }
        [DebuggerStepThrough]
        public static implicit operator PlcInputOperand(string value)
        {
            // Parse rather than TryParse is used, so malformed text fails inside PlcOperand.Parse.
            // Text that parses to a different operand type fails on the check below instead.
            PlcOperand plcOperand = PlcOperand.Parse(value);
            if (plcOperand.Type != PlcOperandType.Input)
            {
                throw new FormatException(StringResolver.GetString(1596909399));
            }
            return (PlcInputOperand) plcOperand;
        }
        public override int CompareTo(object other)
        {
            // A non-null argument of another type becomes null here, so it compares as if null had
            // been passed.
            return this.CompareTo(other as PlcInputOperand);
        }
        public int CompareTo(PlcInputOperand other)
        {
            return base.CompareTo((PlcOperand) other);
        }
        public override bool Equals(object other)
        {
            return this.Equals(other as PlcInputOperand);
        }
        public bool Equals(PlcInputOperand other)
        {
            // Equality is defined as a zero comparison, which keeps Equals consistent with
            // CompareTo; GetHashCode likewise stays with the base.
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
        public PlcByteAddress Byte(int byteNumber)
        {
            // byteNumber is passed on unchecked; any range rule lives in the address constructors.
            return new PlcByteAddress((PlcOperand) this, byteNumber);
        }
        public PlcWordAddress Word(int byteNumber)
        {
            return new PlcWordAddress((PlcOperand) this, byteNumber);
        }
        public PlcDWordAddress DWord(int byteNumber)
        {
            return new PlcDWordAddress((PlcOperand) this, byteNumber);
        }
    }
}
