using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Represents an access to the periphery input area on the S7 CPU.
    /// </summary>
    [Serializable]
    public class PlcPeripheryInputOperand: PlcOperand,
        IEquatable<PlcPeripheryInputOperand>, IComparable<PlcPeripheryInputOperand>
    {
        #region ---- Constructors ----

        /// <summary>
        /// Initializes a new instance of the <see cref="PlcPeripheryInputOperand"/> class with serialized data.
        /// </summary>
        [DebuggerStepThrough]
        protected PlcPeripheryInputOperand(SerializationInfo info, StreamingContext context)
            : base(info, context)
        { }
        #endregion

        #region ---- Internals ----

        /// <summary>
        /// Internal, so instances are created inside this library, for example through
        /// PlcOperand.Parse. The operand type is fixed to PeripheryInput here.
        /// </summary>
        [DebuggerStepThrough]
        internal PlcPeripheryInputOperand() : base(PlcOperandType.PeripheryInput)
        { }

        #endregion

        #region ---- Operators ----

        /// <summary>
        /// Implements the operator <c>&lt;</c>.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <(PlcPeripheryInputOperand left, PlcPeripheryInputOperand right)
        {
            // Only left is checked for null. Right is handed to CompareTo as it is.
            ArgumentGuard.ValidateNotNull(left, StringResolver.GetString(1596912271), false);

            return left.CompareTo(right) < 0;
        }

        /// <summary>
        /// Implements the operator <c>&lt;=</c>
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator <=(PlcPeripheryInputOperand left, PlcPeripheryInputOperand right)
        {
            ArgumentGuard.ValidateNotNull(left, StringResolver.GetString(1596912271), false);

            return left.CompareTo(right) <= 0;
        }

        /// <summary>
        /// Implements the operator <c>!=</c>
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator !=(PlcPeripheryInputOperand left, PlcPeripheryInputOperand right)
        {
            // Defined through == so that the two operators always agree.
            return !(left == right);
        }

        /// <summary>
        /// Implements the operator <c>==</c>.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator ==(PlcPeripheryInputOperand left, PlcPeripheryInputOperand right)
        {
            // Two nulls are equal and a null never equals an instance. Equals is never called on a
            // null left operand.
            if (Object.ReferenceEquals(left, null))
                return Object.ReferenceEquals(right, null);

            return left.Equals(right);
        }

        /// <summary>
        /// Implements the operator <c>&gt;</c>
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >(PlcPeripheryInputOperand left, PlcPeripheryInputOperand right)
        {
            // Swapping the operands reuses <, so a null right operand runs into the null check on
            // left there.
            return right < left;
        }

        /// <summary>
        /// Implements the operator <c>&gt;=</c>.
        /// </summary>
        [DebuggerStepThrough]
        public static bool operator >=(PlcPeripheryInputOperand left, PlcPeripheryInputOperand right)
        {
            // Same swap as for >, reusing <= and its null check.
            return right <= left;
        }

        /// <summary>
        /// Implements the implicit cast operator to <see cref="PlcPeripheryInputOperand"/>.
        /// </summary>
        [DebuggerStepThrough]
        public static implicit operator PlcPeripheryInputOperand(string value)
        {
            // Parse accepts any operand text. The type test narrows it to periphery input, so a
            // periphery output text throws FormatException.
            PlcOperand address = PlcOperand.Parse(value);
            if (address.Type != PlcOperandType.PeripheryInput)
                throw new FormatException(StringResolver.GetString(1596908641));

            // The cast relies on Parse creating this class for the PeripheryInput type. Any other
            // class throws InvalidCastException.
            return (PlcPeripheryInputOperand)address;
        }
        #endregion

        #region ---- Method Overrides ----

        /// <summary>
        /// Compares this address with an <see cref="Object"/> and returns an integer that indicates whether this address precedes, 
        /// or follows the specified <see cref="Object"/> in the sort order.
        /// </summary>
        public override int CompareTo(object other)
        {
            // An object of another type becomes null here and is compared as null.
            return this.CompareTo(other as PlcPeripheryInputOperand);
        }

        /// <summary>
        /// Compares this address to another one and returns an integer that indicates whether this address 
        /// precedes, follows, or appears in the same position in the sort order, as the specified <paramref name="other"/> address.
        /// </summary>
        public int CompareTo(PlcPeripheryInputOperand other)
        {
            return base.CompareTo(other);
        }

        /// <summary>
        /// Determines whether this instance and the specified <see cref="Object"/> 
        /// have the same type and equivalent values.
        /// </summary>
        public override bool Equals(object other)
        {
            return this.Equals(other as PlcPeripheryInputOperand);
        }

        /// <summary>
        /// Determines whether this instance and the specified <see cref="PlcPeripheryInputOperand"/>
        /// have equivalent values.
        /// </summary>
        public bool Equals(PlcPeripheryInputOperand other)
        {
            // Equality means sort position zero, so Equals and CompareTo always agree.
            return (this.CompareTo(other) == 0);
        }

        /// <summary>
        /// Returns the hash code for this instance.
        /// </summary>
        public override int GetHashCode()
        {
            // Left to the base so the hash stays in line with the base comparison that Equals
            // relies on.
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
            // The byte number is not checked by this method.
            return new PlcByteAddress(this, byteNumber);
        }

        /// <summary>
        /// Returns a new <see cref="PlcWordAddress"/> that points to a word at the specified byte.
        /// </summary>
        public PlcWordAddress Word(int byteNumber)
        {
            // A word covers two bytes, byteNumber and byteNumber + 1.
            return new PlcWordAddress(this, byteNumber);
        }

        /// <summary>
        /// Returns a new <see cref="PlcDWordAddress"/> that points to a double word at the specified byte.
        /// </summary>
        public PlcDWordAddress DWord(int byteNumber)
        {
            // A double word covers four bytes, byteNumber to byteNumber + 3.
            return new PlcDWordAddress(this, byteNumber);
        }
        #endregion
    }
}
