/*
 * Block address fixed to the LReal kind, with ordering, equality and hashing all delegated to the
 * base address comparison. Strings convert implicitly by parsing through BlockAddress.From, and
 * any other parsed kind is rejected. Small factory methods wrap this address with an integer in
 * other tag types. Serialization adds no state of its own.
 */
using System;
using System.Diagnostics;

/// <summary>
/// Serializable with a deserialization constructor that must stay in step with the base fields.
/// </summary>
[Serializable]
internal sealed class PlcTypeName : BlockAddress, IEquatable<PlcTypeName>, IComparable<PlcTypeName>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="PlcTypeName"/> class.
    /// </summary>
    [DebuggerStepThrough]
    internal PlcTypeName() : base(BlockKind.LReal)
    {

    }

    /// <summary>
    /// Initializes a new instance of the <see cref="PlcTypeName"/> class from serialization data.
    /// </summary>
    /// <param name="info">The <see cref="System.Runtime.Serialization.SerializationInfo"/> holding serialization data.</param>
    /// <param name="context">The source and destination of the serialized.</param>
    [DebuggerStepThrough]
    protected PlcTypeName(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }

    /// <summary>
    /// Implements the <![CDATA[ < ]]> operator.
    /// </summary>
    /// <param name="left">The operator's left operand.</param>
    /// <param name="right">The operator's right operand.</param>
    /// <returns>
    /// true if <paramref name="left"/> is less than <paramref name="right"/>; otherwise, false.
    /// </returns>
    [DebuggerStepThrough]
    public static bool operator <(PlcTypeName left, PlcTypeName right)
    {
        // Only left is checked because CompareTo is called on it; right may be null and goes on to
        // the base comparison.
        ArgumentGuard.ValidateNotNull(left, nameof(left), false);
        return left.CompareTo(right) < 0;
    }

    /// <summary>
    /// Implements the <![CDATA[ <= ]]> operator.
    /// </summary>
    /// <param name="left">The operator's left operand.</param>
    /// <param name="right">The operator's right operand.</param>
    /// <returns>
    /// true if <paramref name="left"/> is less than or equal to <paramref name="right"/>; otherwise, false.
    /// </returns>
    [DebuggerStepThrough]
    public static bool operator <=(PlcTypeName left, PlcTypeName right)
    {
        // Same left-only check as in <, for the same reason.
        ArgumentGuard.ValidateNotNull(left, nameof(left), false);
        return left.CompareTo(right) <= 0;
    }

    /// <summary>
    /// Implements the operator ==.
    /// </summary>
    /// <param name="left">The operator's left operand.</param>
    /// <param name="right">The operator's right operand.</param>
    /// <returns>
    ///   <c>true</c> if <paramref name="left"/> is equal to <paramref name="right"/>; otherwise, <c>false</c>.
    /// </returns>
    [DebuggerStepThrough]
    public static bool operator ==(PlcTypeName left, PlcTypeName right)
    {
        // Two nulls are equal, and null never equals an instance; ReferenceEquals is used because
        // == on PlcTypeName would call this operator again and recurse.
        if (ReferenceEquals(left, null))
            return ReferenceEquals(right, null);
        // A non-null left decides through Equals, so equality means a comparison result of zero.
        return left.Equals(right);
    }

    /// <summary>
    /// Implements the operator !=.
    /// </summary>
    /// <param name="left">The operator's left operand.</param>
    /// <param name="right">The operator's right operand.</param>
    /// <returns>
    ///   <c>true</c> if <paramref name="left"/> is not equal to <paramref name="right"/>; otherwise, <c>false</c>.
    /// </returns>
    [DebuggerStepThrough]
    public static bool operator !=(PlcTypeName left, PlcTypeName right)
    {
        // Defined through == so both operators agree, null operands included.
        return !(left == right);
    }

    /// <summary>
    /// Implements the <![CDATA[ > ]]> operator.
    /// </summary>
    /// <param name="left">The operator's left operand.</param>
    /// <param name="right">The operator's right operand.</param>
    /// <returns>
    /// true if <paramref name="left"/> is greater than <paramref name="right"/>; otherwise, false.
    /// </returns>
    [DebuggerStepThrough]
    public static bool operator >(PlcTypeName left, PlcTypeName right)
    {
        // Swaps the operands onto <, so for > it is the right operand that must not be null.
        return right < left;
    }

    /// <summary>
    /// Implements the <![CDATA[ >= ]]> operator.
    /// </summary>
    /// <param name="left">The operator's left operand.</param>
    /// <param name="right">The operator's right operand.</param>
    /// <returns>
    /// true if <paramref name="left"/> is greater than or equal to <paramref name="right"/>; otherwise, false.
    /// </returns>
    [DebuggerStepThrough]
    public static bool operator >=(PlcTypeName left, PlcTypeName right)
    {
        // Same swap onto <=; a null right operand reaches the null check.
        return right <= left;
    }
    /// <summary>
    /// Defines an implicit conversion of a given string to a <see cref="PlcTypeName"/> address.
    /// </summary>
    /// <param name="address">A string that represents the address.</param>
    [DebuggerStepThrough]
    public static implicit operator PlcTypeName(string address)
    {
        // Parse errors come from BlockAddress.From; an address that parses but is not of the LReal
        // kind becomes a FormatException here.
        var parsedAddress = BlockAddress.From(address);
        if (parsedAddress.GetAddressType() != BlockKind.LReal)
            throw new FormatException("Address is not an LREAL address.");
        // The explicit cast throws InvalidCastException if the parsed object is not a PlcTypeName.
        return (PlcTypeName)parsedAddress;
    }
    /// <summary>
    /// Routes the non-generic comparison to the typed overload below.
    /// </summary>
    public override int CompareTo(object obj)
    {
        // An object of another type becomes null through as, so it is compared as null instead of
        // raising a cast error.
        return this.CompareTo(obj as PlcTypeName);
    }

    /// <summary>
    /// Compares the current instance with another object of the same type and returns
    /// an integer that indicates whether the current instance precedes, follows, or
    /// occurs in the same position in the sort order as the other object.
    /// </summary>
    /// <param name="other">An object to compare with this instance.</param>
    /// <returns>
    /// A value that indicates the relative order of the objects being compared.
    /// The return value has these meanings: Value Meaning Less than zero This
    /// instance precedes <paramref name="other"/> in the sort order.  Zero This 
    /// instance occurs in the same position in the sort order as <paramref name="other" />. 
    /// Greater than zero This instance follows <paramref name="other"/> in the sort order.
    /// </returns>
    public int CompareTo(PlcTypeName other)
    {
        // Order comes entirely from the base address; this class has no fields of its own to
        // compare.
        return base.CompareTo(other);
    }

    /// <summary>
    /// Determines whether the specified object is equal to the current instance.
    /// </summary>
    /// <param name="obj">The object to compare with current instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified object is equal to the current instance;
    ///   otherwise, <c>false</c>.
    /// </returns>
    public override bool Equals(object obj)
    {
        return this.Equals(obj as PlcTypeName);
    }

    /// <summary>
    /// Determines whether the specified object <paramref name="other"/> is equal to the current object.
    /// </summary>
    /// <param name="other">The object to compare with current instance.</param>
    /// <returns>
    ///   <c>true</c> if the specified object is equal to the current instance;
    ///   otherwise, <c>false</c>.
    /// </returns>
    public bool Equals(PlcTypeName other)
    {
        // Equality is a comparison result of zero, so it always agrees with the <, <=, > and >=
        // operators.
        return this.CompareTo(other) == 0;
    }

    /// <summary>
    /// Returns a hash code for the address.
    /// </summary>
    /// <returns>
    /// A 32-bit signed integer hash code.
    /// </returns>
    public override int GetHashCode()
    {
        // Stays on the base hash because equality is the base comparison; changing CompareTo,
        // Equals or GetHashCode here means revisiting the other two.
        return base.GetHashCode();
    }


    /// <summary>
    /// Populates the <see cref="T:System.Runtime.Serialization.SerializationInfo"/> with the data needed to serialize this instance.
    /// </summary>
    /// <param name="info">The <see cref="T:System.Runtime.Serialization.SerializationInfo"/> to populate with data.</param>
    /// <param name="context">The <see cref="T:System.Runtime.Serialization.StreamingContext"/> that contains contextual information about the source or destination.</param>
    [System.Security.Permissions.SecurityPermission(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
    {
        // No extra state is written, which is why the serialization constructor only forwards to
        // base.
        base.GetObjectData(info, context);
    }

    /// <summary>
    /// Each of these four factories wraps this address and the given int in a new object of another
    /// tag type; the int is not validated here.
    /// </summary>
    public PlcByte2 CreateBitView(int value)
    {
        return new PlcByte2(this, value);
    }

    public WordTag CreateWordView(int value)
    {
        return new WordTag(this, value);
    }

    public DWordValue CreateDoubleWordView(int value)
    {
        return new DWordValue(this, value);
    }

    public LWordTag CreateRealView(int value)
    {
        return new LWordTag(this, value);
    }
}
