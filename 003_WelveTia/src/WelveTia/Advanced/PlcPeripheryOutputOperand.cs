using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Represents an access to the periphery output area on the S7 CPU.
    /// </summary>
    [Serializable]
    public class PlcPeripheryOutputOperand: PlcOperand,
        IEquatable<PlcPeripheryOutputOperand>, IComparable<PlcPeripheryOutputOperand>
    {
        #region ---- Constructors ----

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcPeripheryOutputOperand"/> class with serialized data.
        /// </summary>
        [DebuggerStepThrough]
        protected PlcPeripheryOutputOperand(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        #endregion

        #region ---- Internals ----

        /// <summary>
        /// Internal, so instances are created inside this library, for example through
        /// PlcOperand.Parse. The operand type is fixed to PeripheryOutput here.
        /// </summary>
        [DebuggerStepThrough]
        internal PlcPeripheryOutputOperand() : base(PlcOperandType.PeripheryOutput)
        { }

        #endregion

        #region ---- Operators ----

        /// <summary>
        /// Implements the operator <c>&lt;</c>.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(PlcPeripheryOutputOperand left, PlcPeripheryOutputOperand right)
        {
            // Only left is checked for null. Right is handed to CompareTo unchanged.
            ArgumentGuard.ValidateNotNull(left, StringResolver.GetString(1596912271), false);

            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Implements the operator <c>&lt;=</c>
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <=(PlcPeripheryOutputOperand left, PlcPeripheryOutputOperand right)
        {
            ArgumentGuard.ValidateNotNull(left, StringResolver.GetString(1596912271), false);

            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Implements the operator <c>!=</c>
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator !=(PlcPeripheryOutputOperand left, PlcPeripheryOutputOperand right)
        {
            // Defined through == so that == and != can never disagree.
            return !(left == right);
        }

        /// <summary>
        /// Implements the operator <c>==</c>.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(PlcPeripheryOutputOperand left, PlcPeripheryOutputOperand right)
        {
            // Two nulls compare equal and a null never equals an instance. Equals is not called on
            // a null left operand.
            if (Object.ReferenceEquals(left, null))
                return Object.ReferenceEquals(right, null);

            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator <c>&gt;</c>
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(PlcPeripheryOutputOperand left, PlcPeripheryOutputOperand right)
        {
            // Reuses < with swapped operands, so a null right operand meets the null check on
            // left.
            return right < left;
        }

        /// <summary>
        /// Implements the operator <c>&gt;=</c>.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >=(PlcPeripheryOutputOperand left, PlcPeripheryOutputOperand right)
        {
            // Same swap as for >, relying on <= and its null check.
            return right <= left;
        }

        /// <summary>
        /// Implements the implicit cast operator to <see cref="PlcPeripheryOutputOperand"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator PlcPeripheryOutputOperand(string value)
        {
            // Parse takes any operand text. The type test keeps only periphery output, so a
            // periphery input text throws FormatException.
            PlcOperand address = PlcOperand.Parse(value);
            if (address.Type != PlcOperandType.PeripheryOutput)
                throw new FormatException(StringResolver.GetString(1596908435));

            // The cast depends on Parse creating this class for the PeripheryOutput type.
            // Otherwise it throws InvalidCastException.
            return (PlcPeripheryOutputOperand)address;
        }
        #endregion

        #region ---- Method Overrides ----

        /// <summary>
        /// Compares this address with an <see cref="Object"/> and returns an integer that indicates whether this address precedes, 
        /// or follows the specified <see cref="Object"/> in the sort order.
        /// </summary>
        public override int CompareTo(object other)
        {
            // An object of another type turns into null here and is compared as null.
            return this.CompareTo(other as PlcPeripheryOutputOperand);
        }

        /// <summary>
        /// Compares this address to another one and returns an integer that indicates whether this address 
        /// precedes, follows, or appears in the same position in the sort order, as the specified <paramref name="other"/> address.
        /// </summary>
        public int CompareTo(PlcPeripheryOutputOperand other)
        {
            return base.CompareTo(other);
        }

        /// <summary>
        /// Determines whether this instance and the specified <see cref="Object"/> 
        /// have the same type and equivalent values.
        /// </summary>
        public override bool Equals(object other)
        {
            return this.Equals(other as PlcPeripheryOutputOperand);
        }

        /// <summary>
        /// Determines whether this instance and the specified <see cref="PlcPeripheryOutputOperand"/>
        /// have equivalent values.
        /// </summary>
        public bool Equals(PlcPeripheryOutputOperand other)
        {
            // Equality is defined as sort position zero, so Equals and CompareTo always match.
            return (this.CompareTo(other) == 0);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Taken from the base so the hash matches the base comparison behind Equals.
            return base.GetHashCode();
        }

        /// <summary>
        /// Sets the <see cref="SerializationInfo"/> with information about the operand.
        /// </summary>
        [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
        }

        #endregion
        
        #region ---- Methods ----

        /// <summary>
        /// Returns a new <see cref="PlcByteAddress"/> that points to byte at the specified byte.
        /// </summary>
        /// <param name="byteNumber">The zero-based value that represents the number of byte within the operand. </param>
        /// <returns>A <see cref="PlcByteAddress"/> that references a byte at the specified byte.</returns>
        public PlcByteAddress Byte(int byteNumber)
        {
            // This method does not check the byte number.
            return new PlcByteAddress(this, byteNumber);
        }

        /// <summary>
        /// Returns a new <see cref="PlcWordAddress"/> that points to a word at the specified byte.
        /// </summary>
        public PlcWordAddress Word(int byteNumber)
        {
            // A word spans two bytes, byteNumber and byteNumber + 1.
            return new PlcWordAddress(this, byteNumber);
        }

        /// <summary>
        /// Returns a new <see cref="PlcDWordAddress"/> that points to a double word at the specified byte.
        /// </summary>
        public PlcDWordAddress DWord(int byteNumber)
        {
            // A double word spans four bytes, byteNumber to byteNumber + 3.
            return new PlcDWordAddress(this, byteNumber);
        }
        #endregion
    }
}
