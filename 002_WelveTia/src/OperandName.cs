/*
 * Models operand names as objects identified by a kind and a number, where the number is -1 for
 * kinds without one and 0 to 65535 for the two numbered kinds. Parsing tries a primary pattern and
 * then a secondary one, turns the captured groups into a kind and number, and returns a shared
 * instance. There is one lazily created object per plain kind and one cached object per address
 * for each numbered kind, all guarded by a single lock. Comparison, equality, hashing and
 * serialization use only kind and number, so the parsed text and pattern format never affect
 * identity. PlcIndexedType is the Word-kind subclass, with typed operators, a checked string
 * conversion and factories that pair the instance with an integer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using Welrator.Advanced;

[Serializable]
internal class OperandName : Address, IEquatable<OperandName>, IComparable<OperandName>
{
    /// <summary>
    /// Holders for the single instance of each plain kind, created on first request by the matching
    /// Get method under syncRoot and returned by ForKind.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static Identifier boolType;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static OrderedKey byteType;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static PlcAddress voidType;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static SemanticVersion charType;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static Token intType;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static PlcIndexedType wordType;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static SortableString realType;
    /// <summary>
    /// Stays -1 for plain kinds; FormatAs relies on that value to leave the number out of the text.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private int number;
    /// <summary>
    /// Set by Parse and TryParse on whatever instance they return, which may be a shared cached
    /// object, so it holds the most recently parsed spelling.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private string text;
    /// <summary>
    /// Records which of the two patterns matched during the last parse that returned this instance.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private PatternKind format;
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private TokenKind kind;
    [global::System.Diagnostics.DebuggerStepThrough]
    protected OperandName(TokenKind kind)
    {
        // Only Numbered is rejected here, so NumberedOther can also reach this constructor and
        // gets number -1.
        if (kind == TokenKind.Numbered)
        {
            throw new ArgumentException(ResourceStrings2.GetString(-1955386870));
        }

        this.kind = kind;
        this.number = -1;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    protected OperandName(TokenKind kind, int id)
    {
        // Numbered kinds must go through this constructor; every other kind is refused, so
        // numbered and plain instances cannot be mixed up.
        switch (kind)
        {
            case TokenKind.Numbered:
            case TokenKind.NumberedOther:
                // The bounds 0 and 65535 handed to Guard.bqp match the cap that FromGroups applies
                // to parsed addresses.
                Guard.bqp(id, ResourceStrings2.GetString(-1955386459), 0, 65535);
                this.kind = kind;
                this.number = id;
                break;

            default:
                throw new ArgumentException(ResourceStrings2.GetString(-1955386791));
        }
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    protected OperandName(SerializationInfo serInfo, StreamingContext context)
    {
        Guard.bqp(serInfo, ResourceStrings2.GetString(-1955383801), false);
        // Only kind and number are read back, in step with GetObjectData, so a deserialized
        // instance has a null text and the default format.
        this.kind = (TokenKind)serInfo.GetInt32(ResourceStrings2.GetString(-1955386472));
        this.number = serInfo.GetInt32(ResourceStrings2.GetString(-1955386483));
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    private OperandName()
    {
        // This constructor leaves kind at its default value and number at 0, not at the -1 the
        // other constructors use.
        this.text = string.Empty;
    }

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PatternRegex primaryPattern = new PatternRegex(PatternKind.Primary);

    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static readonly PatternRegex secondaryPattern = new PatternRegex(PatternKind.Secondary);

    /// <summary>
    /// Cache keyed by address, so each Numbered address maps to one object; entries are added by
    /// GetNumbered and never removed.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static Dictionary<int, NumberedType> numberedTypes = new Dictionary<int, NumberedType>();

    /// <summary>
    /// One lock shared by every singleton getter and both address caches.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    readonly private static object syncRoot = new object();

    /// <summary>
    /// Same caching scheme as numberedTypes, but for NumberedOther addresses, filled by
    /// GetNumberedOther.
    /// </summary>
    [global::System.Diagnostics.DebuggerBrowsable(global::System.Diagnostics.DebuggerBrowsableState.Never)]
    private static Dictionary<int, NumberedOtherType> numberedOtherTypes = new Dictionary<int, NumberedOtherType>();

    public static Identifier GetBoolType()
    {
        // The check and the assignment run together under the lock, so concurrent first calls
        // still yield one instance.
        lock (syncRoot)
        {
            if (boolType == null)
            {
                boolType = new Identifier();
            }
        }

        return boolType;
    }

    public static OrderedKey GetByteType()
    {
        lock (syncRoot)
        {
            if (byteType == null)
            {
                byteType = new OrderedKey();
            }
        }

        return byteType;
    }

    public static PlcAddress GetVoidType()
    {
        lock (syncRoot)
        {
            if (voidType == null)
            {
                voidType = new PlcAddress();
            }
        }

        return voidType;
    }

    public static SemanticVersion GetCharType()
    {
        lock (syncRoot)
        {
            if (charType == null)
            {
                charType = new SemanticVersion();
            }
        }

        return charType;
    }

    public static Token GetIntType()
    {
        lock (syncRoot)
        {
            if (intType == null)
            {
                intType = new Token();
            }
        }

        return intType;
    }

    public static PlcIndexedType GetWordType()
    {
        lock (syncRoot)
        {
            if (wordType == null)
            {
                wordType = new PlcIndexedType();
            }
        }

        return wordType;
    }

    public static SortableString GetRealType()
    {
        lock (syncRoot)
        {
            if (realType == null)
            {
                realType = new SortableString();
            }
        }

        return realType;
    }

    public int Number()
    {
        return this.number;
    }

    public string Text()
    {
        return this.text;
    }

    public PatternKind Format()
    {
        return this.format;
    }

    public TokenKind Kind()
    {
        return this.kind;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator <(OperandName left, OperandName right)
    {
        // Only left is checked; a null right reaches CompareTo, which ranks any instance above
        // null.
        Guard.bqp(left, ResourceStrings2.GetString(-1955383385), false);
        return left.CompareTo(right) < 0;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator <=(OperandName left, OperandName right)
    {
        Guard.bqp(left, ResourceStrings2.GetString(-1955383385), false);
        return left.CompareTo(right) <= 0;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator !=(OperandName left, OperandName right)
    {
        return !(left == right);
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator ==(OperandName left, OperandName right)
    {
        // The casts to object force a reference check; without them the test would call this
        // operator again and recurse.
        if ((object)left == null)
        {
            return (object)right == null;
        }
        else
        {
            return left.Equals(right);
        }
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator >(OperandName left, OperandName right)
    {
        // Swapping the operands reuses the < check, so here it is right that must not be null.
        return right < left;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator >=(OperandName left, OperandName right)
    {
        return right <= left;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static implicit operator OperandName(string str)
    {
        // A string that matches neither pattern, or gives an address above 65535, makes Parse
        // throw FormatException during the conversion.
        return Parse(str);
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static IEnumerable<OperandName> Enumerate()
    {
        // The order yielded is void, int, char, word, byte, every cached Numbered and
        // NumberedOther address, then bool and real. Only addresses already requested or parsed
        // appear.
        yield return GetVoidType();
        yield return GetIntType();
        yield return GetCharType();
        yield return GetWordType();
        yield return GetByteType();

        // The numbered areas are copied under the lock and yielded after it is released.
        NumberedType[] numbered;
        lock (syncRoot)
        {
            numbered = numberedTypes.Values.ToArray();
        }

        foreach (NumberedType item in numbered)
        {
            yield return item;
        }

        NumberedOtherType[] numberedOther;
        lock (syncRoot)
        {
            numberedOther = numberedOtherTypes.Values.ToArray();
        }

        foreach (NumberedOtherType item in numberedOther)
        {
            yield return item;
        }

        yield return GetBoolType();
        yield return GetRealType();
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static NumberedType GetNumbered(int addr)
    {
        lock (syncRoot)
        {
            // Repeated requests for the same address return the same object. For example,
            // GetNumbered(5) twice gives one instance, and the dictionary grows by one.
            if (numberedTypes.ContainsKey(addr))
            {
                return numberedTypes[addr];
            }

            NumberedType tmp = new NumberedType(addr);
            numberedTypes.Add(addr, tmp);

            return tmp;
        }
    }

    public static PlcRawType[] GetRawTypes(TokenKind kind)
    {
        // NumberedOther allows no raw type at all; Bool and Real allow every value except the enum
        // default; all other kinds allow every value. IsRawTypeAllowed applies the same rules to
        // one value.
        if (kind == TokenKind.NumberedOther)
        {
            return new PlcRawType[0];
        }

        if (kind == TokenKind.Bool || kind == TokenKind.Real)
        {
            // Except also drops duplicate enum values, so aliases with the same number appear
            // once.
            return Enum.GetValues(typeof(PlcRawType)).Cast<PlcRawType>().Except(new[] { default(PlcRawType) }).ToArray();
        }

        return Enum.GetValues(typeof(PlcRawType)).Cast<PlcRawType>().ToArray();
    }

    public static bool IsRawTypeAllowed(TokenKind kind, PlcRawType value)
    {
        if (kind == TokenKind.NumberedOther)
        {
            return false;
        }

        if (value == default(PlcRawType) && (kind == TokenKind.Bool || kind == TokenKind.Real))
        {
            return false;
        }

        return true;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static OperandName ForKind(TokenKind kind)
    {
        // Numbered needs an address and is refused with a message. NumberedOther, or any kind not
        // listed below, falls through to the final throw, which has no message.
        if (kind == TokenKind.Numbered)
        {
            throw new ArgumentException(ResourceStrings2.GetString(-1955382782));
        }

        if (kind == TokenKind.Bool)
        {
            return GetBoolType();
        }

        if (kind == TokenKind.Byte)
        {
            return GetByteType();
        }

        if (kind == TokenKind.Void)
        {
            return GetVoidType();
        }

        if (kind == TokenKind.Char)
        {
            return GetCharType();
        }

        if (kind == TokenKind.Int)
        {
            return GetIntType();
        }

        if (kind == TokenKind.Word)
        {
            return GetWordType();
        }

        if (kind == TokenKind.Real)
        {
            return GetRealType();
        }

        throw new ArgumentException();
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static OperandName Parse(string str)
    {
        OperandName tmp = null;
        System.Text.RegularExpressions.GroupCollection gs = null;
        PatternKind type = PatternKind.Secondary;

        // When a string matches both patterns the primary one wins, which fixes the format
        // recorded below.
        if (primaryPattern.IsMatch(str))
        {
            gs = primaryPattern.Match(str).Groups;
            type = PatternKind.Primary;
        }
        else if (secondaryPattern.IsMatch(str))
        {
            gs = secondaryPattern.Match(str).Groups;
            type = PatternKind.Secondary;
        }

        if (gs != null)
        {
            tmp = FromGroups(gs, type);
        }

        // A null here means either no pattern matched or FromGroups rejected the address, for
        // example a parsed 70000, which is above 65535.
        if (tmp == null)
        {
            throw new FormatException(ResourceStrings2.GetString(-1955386496));
        }

        // The returned object can be a shared singleton or a cached entry, so these assignments
        // change Text() and Format() for every holder of it.
        tmp.text = str;
        tmp.format = type;
        return tmp;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool TryParse(string str, out OperandName address)
    {
        address = null;
        var result = true;
        System.Text.RegularExpressions.GroupCollection gs = null;
        var type = PatternKind.Secondary;

        if (primaryPattern.IsMatch(str))
        {
            gs = primaryPattern.Match(str).Groups;
            type = PatternKind.Primary;
        }
        else if (secondaryPattern.IsMatch(str))
        {
            gs = secondaryPattern.Match(str).Groups;
            type = PatternKind.Secondary;
        }
        else
        {
            // A null result from FromGroups, such as an out-of-range address, also makes the final
            // expression false even though a pattern matched.
            result = false;
        }

        if (gs != null)
        {
            address = FromGroups(gs, type);

            if (address != null)
            {
                address.text = str;
                address.format = type;
            }
        }

        return result && address != null;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static NumberedOtherType GetNumberedOther(int addr)
    {
        lock (syncRoot)
        {
            if (numberedOtherTypes.ContainsKey(addr))
            {
                return numberedOtherTypes[addr];
            }

            NumberedOtherType tmp = new NumberedOtherType(addr);
            numberedOtherTypes.Add(addr, tmp);

            return tmp;
        }
    }

    public override int CompareTo(object obj)
    {
        return CompareTo(obj as OperandName);
    }

    public int CompareTo(OperandName address)
    {
        // Any instance ranks above null, so null sorts first.
        if (address == null)
        {
            return 1;
        }

        // Kinds are ordered by their underlying enum values. The number breaks ties, so Numbered 3
        // sorts before Numbered 10 whatever their text.
        if (kind != address.kind)
        {
            if (kind > address.kind)
            {
                return 1;
            }

            return -1;
        }

        if (number != address.number)
        {
            if (number > address.number)
            {
                return 1;
            }

            return -1;
        }

        return 0;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as OperandName);
    }

    public bool Equals(OperandName obj)
    {
        // Equality is a zero comparison, so two objects with the same kind and number are equal
        // even if they were parsed from different spellings.
        return CompareTo(obj) == 0;
    }

    public override int GetHashCode()
    {
        // The hash is built from the primary-format text, which depends only on kind and number,
        // so equal objects hash alike.
        return FormatAs(PatternKind.Primary).GetHashCode();
    }

    [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        Guard.bqp(info, ResourceStrings2.GetString(-1955383801), false);
        // Only kind and number are written; text and format are not persisted.
        info.AddValue(ResourceStrings2.GetString(-1955386472), (int)this.kind);
        info.AddValue(ResourceStrings2.GetString(-1955386483), this.number);
    }

    public override string ToString()
    {
        return FormatAs(PatternKind.Secondary);
    }

    public string FormatAs(PatternKind type)
    {
        // The kind is turned into its spelling for the requested pattern, and the number is added
        // through a format string only when it is not -1.
        var kind = AddressEncoder.awr(this.kind, type);

        if (this.number != -1)
        {
            return string.Format(ResourceStrings2.GetString(-1955386394), kind, this.number);
        }

        return kind;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    private static OperandName FromGroups(System.Text.RegularExpressions.GroupCollection gs, PatternKind type)
    {
        // The kind is read from the second group and falls back to the third when the second is
        // empty, so either pattern shape can carry it.
        var kindStr = gs[PatternRegex.PatternPartTwo].Value;
        if (string.IsNullOrEmpty(kindStr))
        {
            kindStr = gs[PatternRegex.PatternPartThree].Value;
        }

        var kind = AddressEncoder.awq(kindStr, type);
        var addrStr = gs[PatternRegex.PatternPartOne].Value;

        // -1 stands for no address group; for the numbered kinds it leads to a null result below.
        int addr = -1;
        if (!string.IsNullOrEmpty(addrStr))
        {
            addr = int.Parse(addrStr);
        }

        // Addresses above 65535 are rejected here with null, before any cache lookup, so the
        // caches never receive an out-of-range key.
        if (addr > 65535)
        {
            return null;
        }

        if (kind == TokenKind.Numbered)
        {
            if (addr < 0)
            {
                return null;
            }

            return GetNumbered(addr);
        }

        if (kind == TokenKind.NumberedOther)
        {
            if (addr < 0)
            {
                return null;
            }

            return GetNumberedOther(addr);
        }

        // Kinds other than the two numbered ones go to ForKind, which throws ArgumentException for
        // any kind it does not map.
        return ForKind(kind);
    }
}

[Serializable]
internal sealed class PlcIndexedType : OperandName, IEquatable<PlcIndexedType>, IComparable<PlcIndexedType>
{
    [global::System.Diagnostics.DebuggerStepThrough]
    internal PlcIndexedType() : base(TokenKind.Word)
    {
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    protected PlcIndexedType(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator <(PlcIndexedType left, PlcIndexedType right)
    {
        Guard.bqp(left, ResourceStrings2.GetString(-1955383385), false);
        return left.CompareTo(right) < 0;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator <=(PlcIndexedType left, PlcIndexedType right)
    {
        Guard.bqp(left, ResourceStrings2.GetString(-1955383385), false);
        return left.CompareTo(right) <= 0;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator !=(PlcIndexedType left, PlcIndexedType right)
    {
        return !(left == right);
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator ==(PlcIndexedType left, PlcIndexedType right)
    {
        if ((object)left == null)
        {
            return (object)right == null;
        }
        else
        {
            return left.Equals(right);
        }
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator >(PlcIndexedType left, PlcIndexedType right)
    {
        return right < left;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static bool operator >=(PlcIndexedType left, PlcIndexedType right)
    {
        return right <= left;
    }

    [global::System.Diagnostics.DebuggerStepThrough]
    public static implicit operator PlcIndexedType(string str)
    {
        // Parse may return any kind, so the result is checked before the cast. A string naming
        // another kind raises FormatException instead of an invalid cast.
        var tmp = OperandName.Parse(str);
        if (tmp.Kind() != TokenKind.Word)
        {
            throw new FormatException(ResourceStrings2.GetString(-1955387251));
        }

        // The cast holds because a Word result comes from ForKind, which returns the
        // PlcIndexedType singleton.
        return (PlcIndexedType)tmp;
    }

    public override int CompareTo(object obj)
    {
        // Objects that are not PlcIndexedType become null, and CompareTo then returns 1.
        return CompareTo(obj as PlcIndexedType);
    }

    public int CompareTo(PlcIndexedType address)
    {
        return base.CompareTo(address);
    }

    public override bool Equals(object obj)
    {
        // A plain OperandName of another subclass compares as null here, so Equals returns false
        // for it.
        return Equals(obj as PlcIndexedType);
    }

    public bool Equals(PlcIndexedType obj)
    {
        return CompareTo(obj) == 0;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }

    [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        base.GetObjectData(info, context);
    }

    /// <summary>
    /// The new ArrayOfType receives this instance together with the given bit value.
    /// </summary>
    public ArrayOfType CreateArray(int bit)
    {
        return new ArrayOfType(this, bit);
    }

    /// <summary>
    /// The new Chunk receives this instance together with the given size.
    /// </summary>
    public Chunk CreateChunk(int size)
    {
        return new Chunk(this, size);
    }

    /// <summary>
    /// The new ItemView receives this instance together with the given bit value.
    /// </summary>
    public ItemView CreateItemView(int bit)
    {
        return new ItemView(this, bit);
    }
}
