/*
 * Abstract base for values that identify a location or symbol in a PLC. Each subclass must supply
 * ordering, equality, hashing, serialization and text form. The operators route through those
 * abstract members: == and != go through Equals, < and <= call CompareTo on the left operand, and
 * > and >= swap their operands and reuse < and <=. A string converts implicitly by trying
 * PlcAddress, then PlcOperand, then PlcName, and the first parser that accepts the text decides
 * the subtype of the result.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
namespace WelveTia.Advanced
{
    [Serializable]
    public abstract class PlcIdentity : IComparable, ISerializable
    {
        public abstract int CompareTo(object other);
        public abstract override bool Equals(object other);
        public abstract override int GetHashCode();
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public abstract void GetObjectData(SerializationInfo info, StreamingContext context);
        public abstract override string ToString();
        protected PlcIdentity()
        {
        }
        [DebuggerStepThrough]
        public static bool operator <(PlcIdentity left, PlcIdentity right)
        {
            // Only the left operand is checked; the right one, which may be null, is passed
            // straight to the subclass's CompareTo.
            ArgumentGuard.ValidateNotNull(left, StringResolver.GetString(1596912271), false);
            return left.CompareTo(right) < 0;
        }
        [DebuggerStepThrough]
        public static bool operator <=(PlcIdentity left, PlcIdentity right)
        {
            ArgumentGuard.ValidateNotNull(left, StringResolver.GetString(1596912271), false);
            return left.CompareTo(right) <= 0;
        }
        [DebuggerStepThrough]
        public static bool operator !=(PlcIdentity left, PlcIdentity right)
        {
            return !(left == right);
        }
        [DebuggerStepThrough]
        public static bool operator ==(PlcIdentity left, PlcIdentity right)
        {
            // The casts to object keep the null tests from calling this overloaded operator again.
            // Two nulls are equal, and a null left with a non-null right is unequal.
            if ((object) left == null)
            {
                return (object) right == null;
            }
            return left.Equals((object) right);
        }
        [DebuggerStepThrough]
        public static bool operator >(PlcIdentity left, PlcIdentity right)
        {
            // Swapping the operands moves the null check inside < onto right, so a > b holds
            // exactly when b < a.
            return right < left;
        }
        [DebuggerStepThrough]
        public static bool operator >=(PlcIdentity left, PlcIdentity right)
        {
            return right <= left;
        }
        [DebuggerStepThrough]
        public static implicit operator PlcIdentity(string value)
        {
            // The order of attempts matters: text that more than one parser accepts becomes the
            // first kind that matches. An address wins over an operand, and an operand wins over a
            // name.
            PlcAddress plcAddress = null;
            if (PlcAddress.TryParse(value, out plcAddress))
            {
                return plcAddress;
            }
            PlcOperand plcOperand = null;
            if (PlcOperand.TryParse(value, out plcOperand))
            {
                return plcOperand;
            }
            PlcName plcName = null;
            if (PlcName.TryParse(value, out plcName))
            {
                return plcName;
            }
            // Reached only when all three parsers reject the text.
            throw new FormatException(StringResolver.GetString(1596909366));
        }
    }
}
