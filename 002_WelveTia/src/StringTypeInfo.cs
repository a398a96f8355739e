/*
 * Block address fixed to the data-block kind. Comparison and equality defer to
 * BlockAddress.CompareTo, and a string conversion accepts only data-block text. Two instances are
 * equal when CompareTo returns zero, and the hash code comes from the base, so equal instances
 * hash alike.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

using Welrator.Advanced;

[Serializable]
internal sealed class StringTypeInfo : BlockAddress, IEquatable<StringTypeInfo>, IComparable<StringTypeInfo>
{
    [DebuggerStepThrough]
    internal StringTypeInfo()
        : base(BlockKind.DataBlock)
    {
    }
    [DebuggerStepThrough]
    protected StringTypeInfo(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }
    /// <summary>
    /// Throws through ArgumentGuard when left is null. Because &gt; and &gt;= swap their operands,
    /// for those operators the right operand must be non-null.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator <(StringTypeInfo left, StringTypeInfo right)
    {
        ArgumentGuard.ValidateNotNull(left, StringTable.GetString(1156721094), false);
        return left.CompareTo(right) < 0;
    }
    [DebuggerStepThrough]
    public static bool operator <=(StringTypeInfo left, StringTypeInfo right)
    {
        ArgumentGuard.ValidateNotNull(left, StringTable.GetString(1156721094), false);
        return left.CompareTo(right) <= 0;
    }
    [DebuggerStepThrough]
    public static bool operator !=(StringTypeInfo left, StringTypeInfo right)
    {
        return !(left == right);
    }
    /// <summary>
    /// Two nulls are equal, and a null left operand is unequal to a non-null right one. Otherwise
    /// Equals decides, which means CompareTo returning zero.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator ==(StringTypeInfo left, StringTypeInfo right)
    {
        if ((object)left == null)
        {
            return (object)right == null;
        }
        return left.Equals(right);
    }
    [DebuggerStepThrough]
    public static bool operator >(StringTypeInfo left, StringTypeInfo right)
    {
        return right < left;
    }
    [DebuggerStepThrough]
    public static bool operator >=(StringTypeInfo left, StringTypeInfo right)
    {
        return right <= left;
    }
    /// <summary>
    /// Parses the text as a block address and throws FormatException for any kind other than a data
    /// block.
    /// </summary>
    [DebuggerStepThrough]
    public static implicit operator StringTypeInfo(string text)
    {
        var address = BlockAddress.Parse(text);
        if (address.GetKind() != BlockKind.DataBlock)
        {
            throw new FormatException(StringTable.GetString(1156726281));
        }
        return (StringTypeInfo)address;
    }
    public override int CompareTo(object obj)
    {
        return CompareTo(obj as StringTypeInfo);
    }
    public int CompareTo(StringTypeInfo other)
    {
        return base.CompareTo((BlockAddress)other);
    }
    public override bool Equals(object obj)
    {
        return Equals(obj as StringTypeInfo);
    }
    public bool Equals(StringTypeInfo other)
    {
        return CompareTo(other) == 0;
    }
    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
        return;
    }
    /// <summary>
    /// Builds a WordTag over this address with the given length.
    /// </summary>
    public WordTag Slice(int length)
    {
        return new WordTag((BlockAddress)this, length);
    }
}
