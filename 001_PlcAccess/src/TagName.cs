/*
 * Case-insensitive, whitespace-trimmed name used as an Address. Text enters through Parse,
 * TryParse or the implicit string conversion, all of which reject null and blank input, and it is
 * stored trimmed. Equality, ordering and hashing all apply ordinal ignore-case rules to that text,
 * so " Motor1" and "motor1" are the same key. GetObjectData and the serialization constructor
 * round-trip the text under one resolved key.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
internal sealed class TagName : Address, IEquatable<TagName>, IComparable<TagName>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string text;

    [DebuggerStepThrough]
    protected TagName(SerializationInfo info, StreamingContext context)
    {
        ArgumentGuard.NotNull(info, StringResolver.GetString(1496446695), false);
        // Reads the text back under the same key GetObjectData writes; that text was trimmed
        // before it was stored, so it is not trimmed again here.
        text = info.GetString(StringResolver.GetString(1496441215));
    }

    [DebuggerStepThrough]
    private TagName(string alias)
    {
        ArgumentGuard.NotNull(alias, StringResolver.GetString(1496445213));
        text = alias.Trim();
    }
    
    public string GetText()
    {
        return text;
    }

    [DebuggerStepThrough]
    public static bool operator <(TagName left, TagName right)
    {
        // With a null right operand CompareTo returns 1, so a < null is false; a > null, however,
        // becomes null < a and reaches this guard.
        ArgumentGuard.NotNull(left, StringResolver.GetString(1496446279), false);
        return left.CompareTo(right) < 0;
    }

    [DebuggerStepThrough]
    public static bool operator <=(TagName left, TagName right)
    {
        ArgumentGuard.NotNull(left, StringResolver.GetString(1496446279), false);
        return left.CompareTo(right) <= 0;
    }

    [DebuggerStepThrough]
    public static bool operator !=(TagName left, TagName right)
    {
        return !(left == right);
    }

    [DebuggerStepThrough]
    public static bool operator ==(TagName left, TagName right)
    {
        if ((object)left == null) return (object)right == null;
        return left.Equals(right);
    }

    [DebuggerStepThrough]
    public static bool operator >(TagName left, TagName right)
    {
        return right < left;
    }

    [DebuggerStepThrough]
    public static bool operator >=(TagName left, TagName right)
    {
        return right <= left;
    }

    [DebuggerStepThrough]
    public static implicit operator TagName(string alias)
    {
        return Parse(alias);
    }

    [DebuggerStepThrough]
    public static TagName Parse(string alias)
    {
        // Null raises FormatException rather than an argument exception, and trimming comes before
        // the length test, so whitespace-only input fails as well.
        if (alias == null)
            throw new FormatException(StringResolver.GetString(1496441203));
        alias = alias.Trim();
        if (alias.Length == 0)
            throw new FormatException(StringResolver.GetString(1496441259));

        return new TagName(alias);
    }

    [DebuggerStepThrough]
    public static bool TryParse(string alias, out TagName pt)
    {
        pt = null;
        // Unlike Parse, this never throws FormatException; null, empty and whitespace-only input
        // return false.
        if (alias != null && alias.Trim().Length != 0)
            pt = new TagName(alias);
        return pt != null;
    }

    public override int CompareTo(object obj)
    {
        return CompareTo(obj as TagName);
    }

    public int CompareTo(TagName other)
    {
        // A non-null name sorts after null; CompareTo(object) arrives here with null for any
        // argument that is not a TagName, so such objects also compare as 1 and are never equal.
        if ((object)other == null) return 1;
        return string.Compare(GetText(), other.GetText(), StringComparison.OrdinalIgnoreCase);
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as TagName);
    }

    public bool Equals(TagName other)
    {
        return CompareTo(other) == 0;
    }

    public override int GetHashCode()
    {
        // Uses the same ordinal ignore-case comparer as CompareTo, so names that are equal by
        // Equals share a hash code.
        return StringComparer.OrdinalIgnoreCase.GetHashCode(GetText());
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        ArgumentGuard.NotNull(info, StringResolver.GetString(1496446695), false);
        info.AddValue(StringResolver.GetString(1496441215), GetText());
    }

    public override string ToString()
    {
        return GetText();
    }
}
