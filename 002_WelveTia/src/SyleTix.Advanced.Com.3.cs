/*
 * Wraps a string-kind OperandName so it can be compared, ordered, tested for equality and
 * serialized, with every comparison passed on to the base class's CompareTo. The implicit
 * conversion from string parses the text and rejects any token whose kind is not String. Equality
 * means CompareTo returns zero, so the equality and ordering operators agree with each other.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
internal sealed class SortableString : OperandName, IEquatable<SortableString>, IComparable<SortableString>
{
    [DebuggerStepThrough]
    internal SortableString()
        : base(TokenKind.String)
    {
    }

    /// <summary>
    /// Deserialization constructor; the base class restores the state.
    /// </summary>
    [DebuggerStepThrough]
    private SortableString(SerializationInfo e, StreamingContext @as)
        : base(e, @as)
    {
    }

    [DebuggerStepThrough]
    public static bool operator <(SortableString e, SortableString @as)
    {
        // The left operand is checked before CompareTo is called on it; the right operand is
        // passed on unchecked.
        Guard.bqp(e, ResourceStrings2.GetString(-1955383385), false);
        return e.CompareTo(@as) < 0;
    }

    [DebuggerStepThrough]
    public static bool operator <=(SortableString e, SortableString @as)
    {
        Guard.bqp(e, ResourceStrings2.GetString(-1955383385), false);
        return e.CompareTo(@as) <= 0;
    }

    [DebuggerStepThrough]
    public static bool operator !=(SortableString e, SortableString @as)
    {
        return !(e == @as);
    }

    [DebuggerStepThrough]
    public static bool operator ==(SortableString e, SortableString @as)
    {
        // The cast to object avoids calling this operator again; two nulls compare equal.
        if ((object)e == null)
        {
            return (object)@as == null;
        }

        return e.Equals(@as);
    }

    [DebuggerStepThrough]
    public static bool operator >(SortableString e, SortableString @as)
    {
        // Swapping the operands reuses < and <=, so the guard there applies to the right operand
        // of > and >=.
        return @as < e;
    }

    [DebuggerStepThrough]
    public static bool operator >=(SortableString e, SortableString @as)
    {
        return @as <= e;
    }

    [DebuggerStepThrough]
    public static implicit operator SortableString(string e)
    {
        OperandName @as = OperandName.Parse(e);
        // Text that parses to another token kind raises FormatException here instead of failing at
        // the cast.
        if (@as.Kind() != TokenKind.String)
        {
            throw new FormatException(ResourceStrings2.GetString(-1955388887));
        }

        return (SortableString)(object)@as;
    }

    public override int CompareTo(object e)
    {
        // An argument of any other type becomes null through "as" before it is compared.
        return CompareTo(e as SortableString);

    }

    public int CompareTo(SortableString e)
    {
        return base.CompareTo((OperandName)e);
    }

    public override bool Equals(object e)
    {
        return Equals(e as SortableString);
    }

    public bool Equals(SortableString e)
    {
        // Equal exactly when the base ordering ties, which is why GetHashCode also defers to the
        // base.
        return CompareTo(e) == 0;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo e, StreamingContext @as)
    {
        base.GetObjectData(e, @as);
    }

    public Chunk Slice(int e)
    {
        return new Chunk(this, e);
    }
}
