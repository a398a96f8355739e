using System;
using System.Diagnostics; //DebuggerStepThrough

using WelveTia.Advanced;

/// <summary>
/// 32-bit unsigned integer; consisting of 4 bytes.
/// </summary>    
[Serializable()]
internal sealed class DWordTag : Connection, IEquatable<DWordTag>, IComparable<DWordTag>
{
    #region Constructors

    /// <summary>
    /// Creates a section with absolute addressing, which saves a value of type <see cref="DWordTag"/>.
    /// </summary>
    /// <param name="block">The block.</param>
    /// <param name="MemAddress">The address in the plc.</param>
    [DebuggerStepThrough]
    public DWordTag(BlockReference block, Int32 MemAddress)
        :
        base(block, PlcRawType.DWord, MemAddress)
    { }

    /// <summary>
    /// Creates a section with symbolic addressing, which saves a value of type <see cref="DWordTag"/>.
    /// </summary>
    /// <param name="area">The area kind.</param>
    /// <param name="dynMemAddress">The address in the plc (as variable).</param>
    /// <param name="dynMemArea">The area in the plc (as variable).</param>
    [DebuggerStepThrough]
    public DWordTag(AreaKind area, Int32 dynMemAddress, Int32 dynMemArea)
        :
        base(area, dynMemAddress, PlcRawType.DWord, dynMemArea)
    { }

    /// <summary>
    /// Creates a section with symbolic addressing, which saves a value of type <see cref="DWordTag"/>.
    /// </summary>
    /// <param name="area">The area kind.</param>
    /// <param name="dynMemAddress">The address in the plc (as variable).</param>
    [DebuggerStepThrough]
    public DWordTag(AreaKind area, Int32 dynMemAddress)
        :
        base(area, PlcRawType.DWord, dynMemAddress)
    { }

    /// <summary>
    /// (Internal) Represents the constructor for deserialization.
    /// </summary>
    /// <param name="info">The info.</param>
    /// <param name="ctxt">The context.</param>
    protected DWordTag(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext ctxt)
        :
        base(info, ctxt)
    { }

    #endregion
    #region Overloading operator

    /// <summary>
    /// Returns a value indicating whether the value of one instance <see cref="DWordTag"/> is less than another instance <see cref="DWordTag"/>.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <returns>
    ///   <c>true</c> if <paramref name="left"/> is less than <paramref name="right"/>; otherwise, <c>false</c>.
    /// </returns>
    [DebuggerStepThrough]
    public static Boolean operator <(DWordTag left, DWordTag right)
    {
        // Only left is guarded because the comparison is called on it; right is passed to
        // CompareTo as it is.
        ArgumentGuard.RequiresNotNull(left, nameof(left), false);
        return left.CompareTo(right) < 0;
    }

    /// <summary>
    /// Returns a value indicating whether the value of one instance <see cref="DWordTag"/> is greater than another instance <see cref="DWordTag"/>.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <returns>
    ///   <c>true</c> if <paramref name="left"/> is greater than <paramref name="right"/>; otherwise, <c>false</c>.
    /// </returns>
    [DebuggerStepThrough]
    public static Boolean operator >(DWordTag left, DWordTag right)
    {
        // Swaps the operands so greater-than reuses less-than; the null guard then applies to
        // right instead of left.
        return right < left;
    }

    /// <summary>
    /// Returns a value indicating whether the value of one instance <see cref="DWordTag"/> is less than or equal to another instance <see cref="DWordTag"/>.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <returns>
    ///   <c>true</c> if <paramref name="left"/> is less than or equal to <paramref name="right"/>; otherwise, <c>false</c>.
    /// </returns>
    [DebuggerStepThrough]
    public static Boolean operator <=(DWordTag left, DWordTag right)
    {
        ArgumentGuard.RequiresNotNull(left, nameof(left), false);
        return left.CompareTo(right) <= 0;
    }

    /// <summary>
    /// Returns a value indicating whether the value of one instance <see cref="DWordTag"/> is greater than or equal to another instance <see cref="DWordTag"/>.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <returns>
    ///   <c>true</c> if <paramref name="left"/> is greater than or equal to <paramref name="right"/>; otherwise, <c>false</c>.
    /// </returns>
    [DebuggerStepThrough]
    public static Boolean operator >=(DWordTag left, DWordTag right)
    {
        // Swaps the operands so this reuses less-than-or-equal; the null guard then applies to
        // right instead of left.
        return right <= left;
    }

    /// <summary>
    /// Returns a value indicating whether the value of two <see cref="DWordTag"/> instances are not equal.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <returns>
    ///   <c>true</c> if <paramref name="left"/> not equals <paramref name="right"/>; otherwise, <c>false</c>.
    /// </returns>
    [DebuggerStepThrough]
    public static Boolean operator !=(DWordTag left, DWordTag right)
    {
        // Defined through == so both operators always agree, including for null operands.
        return !(left == right);
    }

    /// <summary>
    /// Returns a value indicating whether the value of two <see cref="DWordTag"/> instances are equal.
    /// </summary>
    /// <param name="left">The left operand.</param>
    /// <param name="right">The right operand.</param>
    /// <returns>
    ///   <c>true</c> if <paramref name="left"/> equals <paramref name="right"/>; otherwise, <c>false</c>.
    /// </returns>
    [DebuggerStepThrough]
    public static Boolean operator ==(DWordTag left, DWordTag right)
    {
        // Uses 'is null' so this operator is not re-entered. Two nulls are equal, and a null is
        // never equal to a non-null.
        return ((left is null) ? right is null : left.Equals(right));
    }

    /// <summary>
    /// Implicit cast <see cref="string"/> to <see cref="DWordTag"/>.
    /// </summary>
    /// <param name="rhs"><see cref="string"/></param>
    /// <returns><see cref="DWordTag"/></returns>
    /// <exception cref="FormatException"/>
    [DebuggerStepThrough]
    public static implicit operator DWordTag(string rhs)
    {
        // Parse takes any tag text, so its data type is checked before the downcast.
        Connection raw = Connection.Parse(rhs);
        // A mismatch raises FormatException here instead of leaving the outcome to the cast.
        if (raw.GetDataType() != PlcRawType.DWord) 
            throw new FormatException("Invalid cast: cast to the 'PlcDWord' failed");
        return (DWordTag)raw;
    }

    #endregion
    #region Implementing IComparable<DWordTag>

    /// <summary>Compares the current instance with another <see cref="DWordTag"/></summary> 
    /// <param name="obj"><see cref="DWordTag"/></param>
    /// <returns><see cref="int"/></returns>
    public override Int32 CompareTo(Object obj)
    {
        // An object that is not a DWordTag becomes null and is compared as null.
        return this.CompareTo(obj as DWordTag);
    }

    /// <summary>Compares the current instance with another <see cref="DWordTag"/></summary> 
    /// <param name="rhs"><see cref="DWordTag"/></param>
    /// <returns><see cref="int"/></returns>
    public Int32 CompareTo(DWordTag rhs)
    {
        // The cast selects the Connection overload of the base comparison, so the ordering comes
        // entirely from the base.
        return base.CompareTo((Connection)rhs);
    }

    #endregion
    #region Implementing IEquatable<DWordTag>

    /// <summary>Compares the current instance with another <see cref="DWordTag"/></summary> 
    /// <param name="obj"><see cref="DWordTag"/></param>
    /// <returns><see cref="bool"/></returns>
    public override Boolean Equals(Object obj)
    {
        // Objects of other types become null and go through the typed Equals.
        return this.Equals(obj as DWordTag);
    }

    /// <summary>Compares the current instance with another <see cref="DWordTag"/></summary> 
    /// <param name="rhs"><see cref="DWordTag"/></param>
    /// <returns><see cref="bool"/></returns>
    public Boolean Equals(DWordTag rhs)
    {
        // Equality means a comparison result of zero. This keeps Equals, == and the ordering
        // operators in agreement.
        return (CompareTo(rhs) == 0);
    }
    
    /// <summary>Returns the hash code</summary>
    public override Int32 GetHashCode()
    {
        // The hash comes from the base while equality comes from the base comparison. Tags that
        // compare as zero must get equal hashes.
        return base.GetHashCode();
    }

    #endregion
}
