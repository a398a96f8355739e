using System;
using System.Diagnostics;
using System.Runtime.Serialization;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// Représente une adresse de mot
    /// </summary>
    [Serializable]
    public class PlcWordAddress : PlcAddress, IEquatable<PlcWordAddress>, IComparable<PlcWordAddress>
    {
        /// <summary>
        /// Instancie <see cref="PlcWordAddress"/> à partir de l'opérande et du numéro d'octet fournis
        /// </summary>
        [DebuggerStepThrough]
        public PlcWordAddress(PlcOperand operand, int byteNumber) : base(operand, PlcRawType.Word, byteNumber) { }

        /// <summary>
        /// Instancie <see cref="PlcWordAddress"/> à partir du type d'opérande, du numéro d'opérande et du numéro d'octet fournis
        /// </summary>
        [DebuggerStepThrough]
        public PlcWordAddress(PlcOperandType operandType, int operandNumber, int byteNumber) : base(operandType, operandNumber, PlcRawType.Word, byteNumber) { }

        /// <summary>
        /// Instancie <see cref="PlcWordAddress"/> à partir du type d'opérande et du numéro d'octet fournis
        /// </summary>
        [DebuggerStepThrough]
        public PlcWordAddress(PlcOperandType operandType, int byteNumber) : base(operandType, PlcRawType.Word, byteNumber) { }

        /// <summary><inheritdoc/></summary>
        protected PlcWordAddress(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Only left is checked for null. Right is handed to CompareTo as it is.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(PlcWordAddress left, PlcWordAddress right) {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// The guard covers the left operand only.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <=(PlcWordAddress left, PlcWordAddress right) {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// This is the negation of ==, so two nulls are not unequal.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator !=(PlcWordAddress? left, PlcWordAddress? right) { return !(left == right); }
        /// <summary>
        /// Two nulls are equal, and null against non-null is not. Otherwise equality means
        /// CompareTo returns 0.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(PlcWordAddress? left, PlcWordAddress? right) {
            if ((object?)left == null) { return (object?)right == null; }
            return left.Equals(right);
        }

        /// <summary>
        /// The operands are swapped, so for &gt; and &gt;= the null check inside &lt; and &lt;=
        /// applies to the right operand.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(PlcWordAddress left, PlcWordAddress right) { return right < left; }
        [DebuggerStepThrough]
        public static bool operator >=(PlcWordAddress left, PlcWordAddress right) { return right <= left; }

        /// <summary><inheritdoc/></summary>
        [DebuggerStepThrough]
        public static implicit operator PlcWordAddress(string value) {
            // Errors from PlcAddress.Parse propagate unchanged.
            var address = PlcAddress.Parse(value);
            // Byte, word or any other raw type is rejected with FormatException, even when the
            // text names a valid address.
            if (address.RawType != PlcRawType.Word) throw new FormatException("形式が不正です。");

            return (PlcWordAddress)address;
        }

        /// <summary><inheritdoc/></summary>
        public override int CompareTo(object? other) { return CompareTo(other as PlcWordAddress); }
        /// <summary>
        /// Ordering is the base ordering. An argument of another address class reaches it as null.
        /// </summary>
        public int CompareTo(PlcWordAddress? other) { return base.CompareTo(other); }

        /// <summary><inheritdoc/></summary>
        public override bool Equals(object? other) { return Equals(other as PlcWordAddress); }
        /// <summary>
        /// Equality means comparing equal, so base.GetHashCode must agree with base.CompareTo.
        /// </summary>
        public bool Equals(PlcWordAddress? other) { return CompareTo(other) == 0; }

        /// <summary><inheritdoc/></summary>
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
