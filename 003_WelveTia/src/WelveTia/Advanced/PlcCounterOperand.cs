/*
 * Represents an operand in the counter area and adds typed ordering, equality and conversion from
 * string on top of PlcOperand. Every comparison goes through the base CompareTo. Equality is
 * defined as a comparison result of zero, so equality and ordering always agree. Word(byteNumber)
 * builds a PlcWordAddress on this operand, which ties the operand to the address types.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Représente une opérande de zone Compteur
    /// </summary>
    [Serializable]
    public class PlcCounterOperand : PlcOperand, IEquatable<PlcCounterOperand>, IComparable<PlcCounterOperand>
    {
        /// <summary>
        /// Only the Counter operand type goes to the base constructor; unlike the data-block
        /// operand, no operand number is passed.
        /// </summary>
        [DebuggerStepThrough]
        internal PlcCounterOperand() : base(PlcOperandType.Counter) { }

        /// <summary><inheritdoc/></summary>
        [DebuggerStepThrough]
        protected PlcCounterOperand(SerializationInfo info, StreamingContext context) : base(info, context) { }

        [DebuggerStepThrough]
        public static bool operator <(PlcCounterOperand left, PlcCounterOperand right) {
            // For < and <= the left operand must be non-null. The right operand may be null and is
            // handed on to CompareTo.
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) < 0;
        }

        [DebuggerStepThrough]
        public static bool operator <=(PlcCounterOperand left, PlcCounterOperand right) {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) <= 0;
        }

        [DebuggerStepThrough]
        public static bool operator !=(PlcCounterOperand? left, PlcCounterOperand? right) { return !(left == right); }
        [DebuggerStepThrough]
        public static bool operator ==(PlcCounterOperand? left, PlcCounterOperand? right) {
            // Casting to object keeps the check from calling this == overload again. Two nulls are
            // equal, and null against an instance is unequal.
            if ((object?)left == null) { return (object?)right == null; }
            return left.Equals(right);
        }

        /// <summary>
        /// &gt; and &gt;= swap their operands, so here the right-hand value is the one validated as
        /// non-null.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(PlcCounterOperand left, PlcCounterOperand right) { return right < left; }
        [DebuggerStepThrough]
        public static bool operator >=(PlcCounterOperand left, PlcCounterOperand right) { return right <= left; }

        /// <summary><inheritdoc/></summary>
        [DebuggerStepThrough]
        public static implicit operator PlcCounterOperand(string value) {
            // Parse can return an operand of any area, so the Type check is what limits this
            // conversion to counter operands.
            var info = PlcOperand.Parse(value);
            if (info.Type != PlcOperandType.Counter) throw new FormatException("形式が不正です。");

            return (PlcCounterOperand)info;
        }

        /// <summary><inheritdoc/></summary>
        public override int CompareTo(object? other) { return CompareTo(other as PlcCounterOperand); }
        /// <summary>
        /// The object overload passes a non-counter object here as null, because the as cast yields
        /// null.
        /// </summary>
        public int CompareTo(PlcCounterOperand? other) { return base.CompareTo(other); }

        /// <summary><inheritdoc/></summary>
        public override bool Equals(object? other) { return Equals(other as PlcCounterOperand); }
        public bool Equals(PlcCounterOperand? other) { return CompareTo(other) == 0; }

        /// <summary><inheritdoc/></summary>
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary><inheritdoc/></summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) { base.GetObjectData(info, context); }

        /// <summary>
        /// ワード・アドレスを取得する
        /// </summary>
        public PlcWordAddress Word(int byteNumber) { return new PlcWordAddress(this, byteNumber); }
    }
}
