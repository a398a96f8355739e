/*
 * Represents a data-block operand that is identified by its block number. It provides typed
 * ordering, equality and conversion from string, all built on the base PlcOperand comparison, with
 * equality meaning a comparison result of zero. Its Byte, Word and DWord helpers each build an
 * address of that width on this block at the given byte number. For example, DWord(4) yields a
 * PlcDWordAddress for this block at byte 4.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Représente une opérande de zone Bloc de données
    /// </summary>
    [Serializable]
    public class PlcDataBlockOperand : PlcOperand, IEquatable<PlcDataBlockOperand>, IComparable<PlcDataBlockOperand>
    {
        /// <summary>
        /// The block number is passed to the base together with the DataBlock type. Outside code
        /// obtains instances through the string conversion, deserialization or a subclass.
        /// </summary>
        [DebuggerStepThrough]
        internal PlcDataBlockOperand(int blockNumber) : base(PlcOperandType.DataBlock, blockNumber) { }

        /// <summary><inheritdoc/></summary>
        [DebuggerStepThrough]
        protected PlcDataBlockOperand(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// The left operand must be non-null. The right operand goes to CompareTo as given.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(PlcDataBlockOperand left, PlcDataBlockOperand right) {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Same rule as &lt;, with an equal result also returning true.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <=(PlcDataBlockOperand left, PlcDataBlockOperand right) {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// The negation of ==, sharing its null handling.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator !=(PlcDataBlockOperand? left, PlcDataBlockOperand? right) { return !(left == right); }
        /// <summary>
        /// Equality is checked by reference against null first, so two null operands compare equal.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(PlcDataBlockOperand? left, PlcDataBlockOperand? right) {
            // Casting to object avoids calling this overload again.
            if ((object?)left == null) { return (object?)right == null; }
            return left.Equals(right);
        }

        /// <summary>
        /// Delegates to &lt; with the operands swapped, so for &gt; and &gt;= the right-hand value
        /// must be non-null.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(PlcDataBlockOperand left, PlcDataBlockOperand right) { return right < left; }
        /// <summary>
        /// Delegates to &lt;= with the operands swapped.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >=(PlcDataBlockOperand left, PlcDataBlockOperand right) { return right <= left; }

        /// <summary><inheritdoc/></summary>
        [DebuggerStepThrough]
        public static implicit operator PlcDataBlockOperand(string value) {
            // Parse accepts any operand area, so the DataBlock check makes other areas throw
            // FormatException.
            var info = PlcOperand.Parse(value);
            if (info.Type != PlcOperandType.DataBlock) throw new FormatException("形式が不正です。");

            return (PlcDataBlockOperand)info;
        }

        /// <summary><inheritdoc/></summary>
        public override int CompareTo(object? other) { return CompareTo(other as PlcDataBlockOperand); }
        /// <summary>
        /// When the object overload is given another type, the as cast sends null here.
        /// </summary>
        public int CompareTo(PlcDataBlockOperand? other) { return base.CompareTo(other); }

        /// <summary><inheritdoc/></summary>
        public override bool Equals(object? other) { return Equals(other as PlcDataBlockOperand); }
        /// <summary>
        /// Operands with the same base comparison count as equal.
        /// </summary>
        public bool Equals(PlcDataBlockOperand? other) { return CompareTo(other) == 0; }

        /// <summary><inheritdoc/></summary>
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary><inheritdoc/></summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) { base.GetObjectData(info, context); }

        /// <summary>
        /// バイト・アドレスを取得する
        /// </summary>
        public PlcByteAddress Byte(int byteNumber) { return new PlcByteAddress(this, byteNumber); }

        /// <summary>
        /// ワード・アドレスを取得する
        /// </summary>
        public PlcWordAddress Word(int byteNumber) { return new PlcWordAddress(this, byteNumber); }

        /// <summary>
        /// ダブル・ワード・アドレスを取得する
        /// </summary>
        public PlcDWordAddress DWord(int byteNumber) { return new PlcDWordAddress(this, byteNumber); }
    }
}
