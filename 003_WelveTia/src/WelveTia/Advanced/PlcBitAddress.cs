using System;
using System.Diagnostics;
using System.Runtime.Serialization;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// Représente une adresse de bit
    /// </summary>
    [Serializable]
    public class PlcBitAddress : PlcAddress, IEquatable<PlcBitAddress>, IComparable<PlcBitAddress>
    {
        /// <summary>
        /// Instancie <see cref="PlcBitAddress"/> à partir de l'opérande et du numéro d'octet fournis
        /// </summary>
        [DebuggerStepThrough]
        public PlcBitAddress(PlcOperand operand, int byteNumber, int bitNumber) : base(operand, PlcRawType.Bit, byteNumber, bitNumber) { }

        /// <summary>
        /// Instancie <see cref="PlcBitAddress"/> à partir du type d'opérande, du numéro d'opérande et du numéro d'octet fournis
        /// </summary>
        [DebuggerStepThrough]
        public PlcBitAddress(PlcOperandType operandType, int operandNumber, int byteNumber, int bitNumber) : base(operandType, operandNumber, PlcRawType.Bit, byteNumber, bitNumber) { }

        /// <summary>
        /// Instancie <see cref="PlcBitAddress"/> à partir du type d'opérande et du numéro d'octet fournis
        /// </summary>
        [DebuggerStepThrough]
        public PlcBitAddress(PlcOperandType operandType, int byteNumber, int bitNumber) : base(operandType, PlcRawType.Bit, byteNumber, bitNumber) { }

        /// <summary><inheritdoc/></summary>
        protected PlcBitAddress(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Only left is checked for null. Right is handed to CompareTo as it is.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(PlcBitAddress left, PlcBitAddress right) {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// The guard covers the left operand only.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <=(PlcBitAddress left, PlcBitAddress right) {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// This is the negation of ==, so two nulls are not unequal.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator !=(PlcBitAddress? left, PlcBitAddress? right) { return !(left == right); }
        /// <summary>
        /// Two nulls are equal, and null against non-null is not. Otherwise equality means
        /// CompareTo returns 0.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(PlcBitAddress? left, PlcBitAddress? right) {
            if ((object?)left == null) { return (object?)right == null; }
            return left.Equals(right);
        }

        /// <summary>
        /// The operands are swapped, so for &gt; and &gt;= the null check inside &lt; and &lt;=
        /// applies to the right operand.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(PlcBitAddress left, PlcBitAddress right) { return right < left; }
        [DebuggerStepThrough]
        public static bool operator >=(PlcBitAddress left, PlcBitAddress right) { return right <= left; }

        /// <summary><inheritdoc/></summary>
        [DebuggerStepThrough]
        public static implicit operator PlcBitAddress(string value) {
            // Errors from PlcAddress.Parse propagate unchanged.
            var address = PlcAddress.Parse(value);
            // Byte, word or any other raw type is rejected with FormatException, even when the
            // text names a valid address.
            if (address.RawType != PlcRawType.Bit) throw new FormatException("形式が不正です。");

            return (PlcBitAddress)address;
        }

        /// <summary><inheritdoc/></summary>
        public override int CompareTo(object? other) { return CompareTo(other as PlcBitAddress); }
        /// <summary>
        /// Ordering is the base ordering. An argument of another address class reaches it as null.
        /// </summary>
        public int CompareTo(PlcBitAddress? other) { return base.CompareTo(other); }

        /// <summary><inheritdoc/></summary>
        public override bool Equals(object? other) { return Equals(other as PlcBitAddress); }
        /// <summary>
        /// Equality means comparing equal, so base.GetHashCode must agree with base.CompareTo.
        /// </summary>
        public bool Equals(PlcBitAddress? other) { return CompareTo(other) == 0; }

        /// <summary><inheritdoc/></summary>
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
