/*
 * Abstract base for a controller target; derived classes supply comparison, equality, hashing,
 * serialization and text form. The static operators are built only on the abstract CompareTo and
 * Equals. The implicit conversion from string tries address, operand and identifier parsing in
 * that order and returns the first success. So a string that several parsers accept becomes
 * whichever comes first in that order.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

using WelveTia.Advanced;

namespace PlcAccess
{
    [Serializable]
    abstract class PlcTarget : IComparable
                       , ISerializable
    {
        /// <inheritdoc />
        public abstract int CompareTo(Object obj);

        /// <summary>Determines whether the specified <see cref="object"/> is
        /// equal to this instance.</summary>
        /// <param name="obj">Another object.</param>
        /// <returns><c>true</c> if the specified <see cref="object"/> is equal
        /// to this instance; otherwise, <c>false</c>.</returns>
        public abstract override bool Equals(Object obj);

        /// <summary>Returns a hash code for this instance.</summary>
        public abstract override int GetHashCode();

        /// <inheritdoc />
        [
            SecurityPermission(SecurityAction.LinkDemand,
                               Flags = SecurityPermissionFlag.
                                       SerializationFormatter)
        ]
        public abstract void GetObjectData(
            SerializationInfo info,
            StreamingContext context);

        /// <inheritdoc />
        public abstract override string ToString();

        /// <summary>
        /// Only left is guarded; right goes to CompareTo unchecked, so the derived class decides
        /// how a null right is handled.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute]
        public static bool operator <(PlcTarget left, PlcTarget right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);

            return left.CompareTo(right) < 0;
        }

        [global::System.Diagnostics.DebuggerStepThroughAttribute]
        public static bool operator <=(PlcTarget left, PlcTarget right)
        {
            Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);

            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Defined through == so the two operators always agree.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute]
        public static bool operator !=(PlcTarget left, PlcTarget right)
        {
            return !(left == right);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator ==(PlcTarget left, PlcTarget right)
        {
            // Two nulls are equal, and a null left with a non-null right is unequal without
            // calling Equals. A non-null left defers to Equals even when right is null.
            if (((object)left) == null) return ((object)right) == null;
            return left.Equals(right);
        }

        /// <summary>
        /// Rewritten as right &lt; left, so for a &gt; b with b null the guard in &lt; throws,
        /// because b becomes its left operand.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute]
        public static bool operator >(PlcTarget left, PlcTarget right)
        {
            return right < left;
        }

        /// <summary>
        /// Rewritten as right &lt;= left, with the same guard on right as in the &gt; operator.
        /// </summary>
        [global::System.Diagnostics.DebuggerStepThroughAttribute]
        public static bool operator >=(PlcTarget left, PlcTarget right)
        {
            return right <= left;
        }

        [global::System.Diagnostics.DebuggerStepThroughAttribute]
        public static implicit operator PlcTarget(string value)


        {
            // Throws FormatException when none of the three parsers accepts the text.
            PlcAddress address;
            if (PlcAddress.TryParse(value, out address))
            {
                return address;
            }

            PlcOperand operand;
            if (PlcOperand.TryParse(value, out operand))
            {
                return operand;
            }

            PlcIdentifier identifier;
            if (PlcIdentifier.TryParse(value, out identifier))
            {
                return identifier;
            }

            throw new FormatException(StringResources.GetString(-1445222934));
        }
    }
}
