using System;
using System.Diagnostics;
using System.Runtime.Serialization;

#nullable enable

namespace WelveTia.Advanced
{
    /// <summary>
    /// Représente une adresse d'octet
    /// </summary>
    [Serializable]
    public class PlcByteAddress : PlcAddress, IEquatable<PlcByteAddress>, IComparable<PlcByteAddress>
    {
        /// <summary>
        /// Instancie <see cref="PlcByteAddress"/> à partir de l'opérande et du numéro d'octet fournis
        /// </summary>
        [DebuggerStepThrough]
        public PlcByteAddress(PlcOperand operand, int byteNumber) : base(operand, PlcRawType.Byte, byteNumber) { }

        /// <summary>
        /// Instancie <see cref="PlcByteAddress"/> à partir du type d'opérande, du numéro d'opérande et du numéro d'octet fournis
        /// </summary>
        [DebuggerStepThrough]
        public PlcByteAddress(PlcOperandType operandType, int operandNumber, int byteNumber) : base(operandType, operandNumber, PlcRawType.Byte, byteNumber) { }

        /// <summary>
        /// Instancie <see cref="PlcByteAddress"/> à partir du type d'opérande et du numéro d'octet fournis
        /// </summary>
        [DebuggerStepThrough]
        public PlcByteAddress(PlcOperandType operandType, int byteNumber) : base(operandType, PlcRawType.Byte, byteNumber) { }

        /// <summary><inheritdoc/></summary>
        protected PlcByteAddress(SerializationInfo info, StreamingContext context) : base(info, context) { }

        /// <summary>
        /// Only left is checked for null. Right is handed to CompareTo as it is.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(PlcByteAddress left, PlcByteAddress right) {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// The guard covers the left operand only.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <=(PlcByteAddress left, PlcByteAddress right) {
            ArgumentGuard.ValidateNotNull(left, nameof(left), false);
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// This is the negation of ==, so two nulls are not unequal.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator !=(PlcByteAddress? left, PlcByteAddress? right) { return !(left == right); }
        /// <summary>
        /// Two nulls are equal, and null against non-null is not. Otherwise equality means
        /// CompareTo returns 0.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(PlcByteAddress? left, PlcByteAddress? right) {
            if ((object?)left == null) { return (object?)right == null; }
            return left.Equals(right);
        }

        /// <summary>
        /// The operands are swapped, so for &gt; and &gt;= the null check inside &lt; and &lt;=
        /// applies to the right operand.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(PlcByteAddress left, PlcByteAddress right) { return right < left; }
        [DebuggerStepThrough]
        public static bool operator >=(PlcByteAddress left, PlcByteAddress right) { return right <= left; }

        /// <summary><inheritdoc/></summary>
        [DebuggerStepThrough]
        public static implicit operator PlcByteAddress(string value) {
            // Errors from PlcAddress.Parse propagate unchanged.
            var address = PlcAddress.Parse(value);
            // Byte, word or any other raw type is rejected with FormatException, even when the
            // text names a valid address.
            if (address.RawType != PlcRawType.Byte) throw new FormatException("形式が不正です。");

            return (PlcByteAddress)address;
        }

        /// <summary><inheritdoc/></summary>
        public override int CompareTo(object? other) { return CompareTo(other as PlcByteAddress); }
        /// <summary>
        /// Ordering is the base ordering. An argument of another address class reaches it as null.
        /// </summary>
        public int CompareTo(PlcByteAddress? other) { return base.CompareTo(other); }

        /// <summary><inheritdoc/></summary>
        public override bool Equals(object? other) { return Equals(other as PlcByteAddress); }
        /// <summary>
        /// Equality means comparing equal, so base.GetHashCode must agree with base.CompareTo.
        /// </summary>
        public bool Equals(PlcByteAddress? other) { return CompareTo(other) == 0; }

        /// <summary><inheritdoc/></summary>
        public override int GetHashCode() { return base.GetHashCode(); }
    }
}
