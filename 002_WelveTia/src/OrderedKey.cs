/*
 * Defines a serializable key type derived from OperandName whose ordering and equality both come
 * from the base class CompareTo. The relational operators, Equals and CompareTo all funnel into
 * that one comparison, so equal keys are exactly those that compare as 0. A string converts
 * implicitly by parsing it as an OperandName and accepting the result only if its kind is
 * OrderedKey. The three view methods wrap this key with a count in different view objects.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

#pragma warning disable 1591

[Serializable]
internal sealed class OrderedKey : OperandName, IEquatable<OrderedKey>, IComparable<OrderedKey>
{
    [System.Diagnostics.DebuggerStepThrough]
    internal OrderedKey() : base(TokenKind.OrderedKey)
    {
    }
    [System.Diagnostics.DebuggerStepThrough]
    private OrderedKey(SerializationInfo info, StreamingContext context) : base(info, context) { }
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator <(OrderedKey left, OrderedKey right)
    {
        // Only the left operand is checked here; because > and >= swap their operands, the check
        // applies to whichever key ends up on the left.
        Guard.NotNull(left, "left != null", false);
        return left.CompareTo(right) < 0;
    }
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator <=(OrderedKey left, OrderedKey right)
    {
        Guard.NotNull(left, "left != null", false);
        return left.CompareTo(right) <= 0;
    }
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator !=(OrderedKey left, OrderedKey right)
    {
        return !(left == right);
    }
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator ==(OrderedKey left, OrderedKey right)
    {
        // Reference null checks avoid recursing into this operator. A null key equals only another
        // null.
        if ((object)left == null)
        {
            return (object)right == null;
        }
        else
        {
            return left.Equals(right);
        }
    }
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator >(OrderedKey left, OrderedKey right)
    {
        return right < left;
    }
    [System.Diagnostics.DebuggerStepThrough]
    public static bool operator >=(OrderedKey left, OrderedKey right)
    {
        return right <= left;
    }
    /// <summary>
    /// implicit casts of a string representation of the key to a formal key
    /// </summary>
    /// <param name="input">the string representation of the key</param>
    /// <returns>the key</returns>
    [System.Diagnostics.DebuggerStepThrough]
    public static implicit operator OrderedKey(string input)
    {
        // Any other parsed kind is rejected with a FormatException, so a successful conversion
        // always yields an OrderedKey.
        OperandName obj = OperandName.Parse(input);
        if (obj.Kind() != TokenKind.OrderedKey)
        {
            throw new System.FormatException("String was not correctly formatted for guid cast");
        }
        else
        {
            return (OrderedKey)obj;
        }
    }
    public override int CompareTo(Object other)
    {
        // A non-OrderedKey argument becomes null before reaching the typed comparison.
        return CompareTo(other as OrderedKey);
    }
    public int CompareTo(OrderedKey other)
    {
        return base.CompareTo((OperandName)other);
    }
    public override bool Equals(Object other)
    {
        return Equals(other as OrderedKey);
    }
    public bool Equals(OrderedKey other)
    {
        return CompareTo(other) == 0;
    }
    /// <summary>
    /// Because Equals is defined through the base CompareTo, the base hash must agree with that
    /// ordering for hashed collections to work.
    /// </summary>
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        // No fields beyond those of the base are serialized, which matches the private
        // deserialization constructor passing everything to the base.
        base.GetObjectData(info, context);
    }
    public ArrayOfType GetBgView(int count)
    {
        return new ArrayOfType(this, count);
    }
    public Chunk GetPwView(int count)
    {
        return new Chunk(this, count);
    }
    public ItemView GetEwView(int count)
    {
        return new ItemView(this, count);
    }
}
