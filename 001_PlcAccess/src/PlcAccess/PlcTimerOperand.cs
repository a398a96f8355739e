/*
 * A DB-type operand whose equality, ordering and hash all fall back to the PlcOperand base
 * comparison. The operators handle null operands, a string converts to it through PlcOperand.Parse
 * with a check on the parsed type, and the For* methods pair this operand with a bit or byte
 * number in address objects.
 */
using System;
using System.Runtime.Serialization;
using WelveTia.Advanced;

namespace PlcAccess
{
    [Serializable]
    internal sealed class PlcTimerOperand : PlcOperand, IEquatable<PlcTimerOperand>, IComparable<PlcTimerOperand>
    {
        /// <summary>
        /// Always built with PlcOperandType.DB, the same type the string conversion demands.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        internal PlcTimerOperand()
            : base(PlcOperandType.DB)
        {
        }

        /// <summary>
        /// Deserialization constructor; the base restores all state.
        /// </summary>
        [System.Diagnostics.DebuggerStepThrough]
        protected PlcTimerOperand(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        #region Static methods
        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator <(PlcTimerOperand value1, PlcTimerOperand value2)
        {
            // value1 goes through Guard2.EnsureNotNull before CompareTo is called on it; value2
            // may be null and is passed on to the base comparison.
            Guard2.EnsureNotNull(value1, nameof(value1), false);
            return value1.CompareTo(value2) < 0;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator <=(PlcTimerOperand value1, PlcTimerOperand value2)
        {
            Guard2.EnsureNotNull(value1, nameof(value1), false);
            return value1.CompareTo(value2) <= 0;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator !=(PlcTimerOperand value1, PlcTimerOperand value2)
        {
            // Negates == so null handling matches it exactly.
            return (value1 == value2) == false;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator ==(PlcTimerOperand value1, PlcTimerOperand value2)
        {
            // Two nulls are equal, and a null left side is unequal to any instance.
            if (ReferenceEquals(value1, null))
            {
                return ReferenceEquals(value2, null);
            }

            return value1.Equals(value2);
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator >(PlcTimerOperand value1, PlcTimerOperand value2)
        {
            // Swaps the operands and reuses <, so here the null check falls on the right-hand
            // operand.
            return value2 < value1;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static bool operator >=(PlcTimerOperand value1, PlcTimerOperand value2)
        {
            return value2 <= value1;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public static implicit operator PlcTimerOperand(string text)
        {
            // A non-DB result throws FormatException, and a DB result of another class fails the
            // cast below with InvalidCastException.
            PlcOperand value = PlcOperand.Parse(text);
            if (value.Type != PlcOperandType.DB)
            {
                throw new FormatException(StringResources.GetString(-1445222967));
            }

            return (PlcTimerOperand)value;
        }
        #endregion

        #region Instance methods
        public override int CompareTo(object plcOperand)
        {
            // Any argument that is not a PlcTimerOperand becomes null through as before the base
            // comparison.
            return this.CompareTo(plcOperand as PlcTimerOperand);
        }

        public int CompareTo(PlcTimerOperand plcOperand)
        {
            return base.CompareTo((PlcOperand)plcOperand);
        }

        public override bool Equals(object plcOperand)
        {
            return this.Equals(plcOperand as PlcTimerOperand);
        }

        public bool Equals(PlcTimerOperand plcOperand)
        {
            // Equal means a zero result from the base comparison, consistent with the ordering
            // operators.
            return this.CompareTo(plcOperand) == 0;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        /// <summary>
        /// Each For* method wraps this operand and the given number in a new address object.
        /// </summary>
        public ByteAddress ForBit(int bitNumber)
        {
            return new ByteAddress(this, bitNumber);
        }

        public PlcWordAddress ForByte(int byteNumber)
        {
            return new PlcWordAddress(this, byteNumber);
        }

        public PlcDWordAddress ForWord(int byteNumber)
        {
            return new PlcDWordAddress(this, byteNumber);
        }

        public LWordAddress ForDWord(int byteNumber)
        {
            return new LWordAddress(this, byteNumber);
        }

        #endregion
    }
}
