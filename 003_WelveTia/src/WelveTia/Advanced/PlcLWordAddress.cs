namespace WelveTia.Advanced
{
    using System;
    using System.Diagnostics;
    using System.Runtime.Serialization;

    /// <summary>
    /// Represents the address of a PLC operand of type LWord.
    /// </summary>
    [Serializable]
    public class PlcLWordAddress :
        PlcAddress,
        IComparable<PlcLWordAddress>,
        IEquatable<PlcLWordAddress>
    {
        /// <summary>
        /// Initializes an instance of the <see cref="PlcLWordAddress"/> class.
        /// </summary>
        /// <param name="operand">
        /// The PLC operand.
        /// </param>
        /// <param name="byteNumber">
        /// The byte number.
        /// </param>
        [DebuggerStepThrough]
        public PlcLWordAddress(PlcOperand operand, int byteNumber)
            : base(operand, PlcRawType.LWord, byteNumber)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PlcLWordAddress"/> class.
        /// </summary>
        /// <param name="operandType">
        /// The PLC operand type.
        /// </param>
        /// <param name="operandNumber">
        /// The PLC operand number.
        /// </param>
        /// <param name="byteNumber">
        /// The byte number.
        /// </param>
        [DebuggerStepThrough]
        public PlcLWordAddress(
            PlcOperandType operandType,
            int operandNumber,
            int byteNumber)
            : base(operandType, operandNumber, PlcRawType.LWord, byteNumber)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PlcLWordAddress"/> class.
        /// </summary>
        /// <param name="operandType">
        /// The PLC operand type.
        /// </param>
        /// <param name="byteNumber">
        /// The byte number.
        /// </param>
        [DebuggerStepThrough]
        public PlcLWordAddress(
            PlcOperandType operandType,
            int byteNumber)
            : base(operandType, PlcRawType.LWord, byteNumber)
        {
        }

        /// <summary>
        /// Initializes an instance of the <see cref="PlcLWordAddress"/> class.
        /// </summary>
        /// <param name="info">
        /// The info.
        /// </param>
        /// <param name="context">
        /// The context.
        /// </param>
        protected PlcLWordAddress(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        /// <summary>
        /// Determine if left is less than right.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is less than right.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator <(PlcLWordAddress left, PlcLWordAddress right)
        {
            // Only left is checked here, since CompareTo is called on it; right is passed on
            // unchecked, so ordering against a null right is decided by the base comparison.
            ArgumentGuard.ValidateNotNull(
                left,
                StringResolver.GetString(-1398899991),
                false);
            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Determines if left is less than or equal to right.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is less than or equal to right.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator <=(PlcLWordAddress left, PlcLWordAddress right)
        {
            // Same rule as in <: left is checked before CompareTo is called on it, and right goes
            // through unchecked.
            ArgumentGuard.ValidateNotNull(
                left,
                StringResolver.GetString(-1398899991),
                false);
            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Determines if left is not equal to right.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is not equal to right.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator !=(PlcLWordAddress left, PlcLWordAddress right)
        {
            // Defined through == so both operators share one null rule and can never disagree.
            return !(left == right);
        }

        /// <summary>
        /// Determines if left is equal to right.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is equal to right.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator ==(PlcLWordAddress left, PlcLWordAddress right)
        {
            // A null left must not reach the instance Equals call, which would throw
            // NullReferenceException; two nulls count as equal.
            if (ReferenceEquals(left, null))
            {
                return ReferenceEquals(right, null);
            }

            // Equals goes through CompareTo, so two addresses are equal exactly when they sort to
            // the same position.
            return left.Equals(right);
        }

        /// <summary>
        /// Determines if left is greater than right.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is greater than right.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator >(PlcLWordAddress left, PlcLWordAddress right)
        {
            // Written as a swapped <, so the guard in < falls on this operator's right operand
            // rather than its left.
            return right < left;
        }

        /// <summary>
        /// Determines if left is greater than or equal to right.
        /// </summary>
        /// <param name="left">
        /// The left.
        /// </param>
        /// <param name="right">
        /// The right.
        /// </param>
        /// <returns>
        /// True if left is greater than or equal to right.
        /// </returns>
        [DebuggerStepThrough]
        public static bool operator >=(PlcLWordAddress left, PlcLWordAddress right)
        {
            // Written as a swapped <=, so the guard in <= falls on this operator's right operand.
            return right <= left;
        }

        /// <summary>
        /// Converts a <see cref="String"/> to a <see cref="PlcLWordAddress"/>.
        /// </summary>
        /// <param name="value">
        /// The value to convert.
        /// </param>
        /// <returns>
        /// The <see cref="PlcLWordAddress"/>.
        /// </returns>
        [DebuggerStepThrough]
        public static implicit operator PlcLWordAddress(String value)
        {
            // Parse is not limited to LWord text, so its result is checked before the cast.
            var address = Parse(value);

            // Text naming any other raw type is rejected here with FormatException instead of
            // failing at the cast below.
            if (address.RawType != PlcRawType.LWord)
            {
                throw new FormatException(StringResolver.GetString(-1398903071));
            }

            // Reached only when the parsed raw type is LWord.
            return (PlcLWordAddress)address;
        }

        /// <summary>
        /// Compares the current instance with another object of the same type and
        /// returns an integer that indicates whether the current instance precedes,
        /// follows, or occurs in the same position in the sort order as the other object.
        /// </summary>
        /// <param name="other">
        /// An object to compare with this instance.
        /// </param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared.
        /// The return value has these meanings: Value Meaning Less than zero
        /// This instance precedes <paramref name="other" /> in the sort order.
        /// Zero This instance occurs in the same position in the sort order as
        /// <paramref name="other" />.
        /// Greater than zero This instance follows <paramref name="other" /> in
        /// the sort order.
        /// </returns>
        public override int CompareTo(
            object other)
        {
            // Objects of another type, and null, both arrive as null in the typed overload and
            // compare the same way.
            return this.CompareTo(other as PlcLWordAddress);
        }

        /// <summary>
        /// Compares this instance with the other address.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        /// A value that indicates the relative order of the addresses being compared.
        /// </returns>
        public int CompareTo(PlcLWordAddress other)
        {
            // The order is entirely the base address order; this class adds nothing of its own to
            // compare.
            return base.CompareTo(other);
        }

        /// <summary>
        /// Returns a value that indicates whether the current instance is equal
        /// to a specified object.
        /// </summary>
        /// <param name="other">
        /// An object to compare with this instance.
        /// </param>
        /// <returns>
        /// <c>true</c> if the current instance is equal to the other parameter;
        /// otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(
            object other)
        {
            // Objects of another type become null here and take the same path as a comparison with
            // null.
            return this.Equals(other as PlcLWordAddress);
        }

        /// <summary>
        /// Determines whether the specified <see cref="PlcLWordAddress"/>
        /// is equal to this instance.
        /// </summary>
        /// <param name="other">
        /// The other.
        /// </param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="PlcLWordAddress"/>
        /// is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public bool Equals(PlcLWordAddress other) => this.CompareTo(other) == 0;

        /// <summary>
        /// Gets Hash Code.
        /// </summary>
        /// <returns>
        /// Hash Code.
        /// </returns>
        public override int GetHashCode()
        {
            // The base hash is kept because Equals also rests on the base comparison; addresses
            // that compare equal must keep hashing alike if either side changes.
            return base.GetHashCode();
        }
    }
}
