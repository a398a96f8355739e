/*
 * Represents a controller memory address as an area, an optional data block number, a raw data
 * type, a byte offset and a bit offset, and parses, compares, shifts and formats such addresses.
 * Text enters through Parse, TryParse or the implicit string conversion. These try two
 * regular-expression notations and pass the match groups to a private Parse, which checks the
 * numbers and builds a typed address. Ordering and equality both come from CompareTo and hashing
 * from Format, so addresses can be sorted, deduplicated, grouped and used as keys. Offset does all
 * address arithmetic, and ConvertTo and ToSameTypeAddress build on it.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;

[Serializable]
class PlcAddress2 : PlcValue2, IEquatable<PlcAddress2>, IComparable<PlcAddress2>
{
    /// <summary>
    /// -1, set by the private constructor, means there is no bit part; CompareTo sorts it first,
    /// and Offset and Format treat it as bit 0.
    /// </summary>
    private int bitOffset;
    private int byteOffset;
    private BlockAddress plcArea;
    /// <summary>
    /// Original text handed to Parse or TryParse; empty for addresses made by the constructors,
    /// Offset or ConvertTo.
    /// </summary>
    private string s7Address;
    private Welrator.Advanced.PlcRawType plcRawType;
    /// <summary>
    /// Notation the text was parsed with; it stays at its default for addresses that were not
    /// parsed.
    /// </summary>
    private NativeStandard plcParseNotation;

    /// <summary>
    /// Byte-level address in a given area: counter (CT) areas and the Bit raw type are refused, and
    /// bitOffset keeps -1 from the private constructor.
    /// </summary>
    [DebuggerStepThrough]
    public PlcAddress2(BlockAddress plcArea, Welrator.Advanced.PlcRawType plcRawType, int byteOffset)
        : this()
    {
        ArgumentGuard.ValidateNotNull(plcArea, "plcArea", false);
        if (plcArea.GetKind() == BlockKind.CT)
            throw new ArgumentException(SR.PlcAddressNotValidForCounter());
        if (plcRawType == Welrator.Advanced.PlcRawType.Bit)
            throw new ArgumentException(SR.PlcRawTypeUnknown());
        ArgumentGuard.ValidateInRange<int>(byteOffset, "byteOffset", 0, 65535);
        this.plcArea = plcArea;
        this.plcRawType = plcRawType;
        this.byteOffset = byteOffset;
    }

    /// <summary>
    /// Bit address in a given area: only the Bit raw type is accepted, bitOffset must be 0 to 7,
    /// and T, C and CT areas are refused.
    /// </summary>
    [DebuggerStepThrough]
    public PlcAddress2(BlockAddress plcArea, Welrator.Advanced.PlcRawType plcRawType, int byteOffset, int bitOffset)
        : this()
    {
        ArgumentGuard.ValidateNotNull(plcArea, "plcArea", false);
        BlockKind plcType = plcArea.GetKind();
        if (plcType == BlockKind.CT)
            throw new ArgumentException(SR.PlcAddressNotValidForCounter());
        if (plcType == BlockKind.T || plcType == BlockKind.C)
            throw new ArgumentException(SR.PlcAddressOnlyBitAddressWithTimerOrInput());
        if (plcRawType != Welrator.Advanced.PlcRawType.Bit)
            throw new ArgumentException(SR.PlcRawTypeNotBit());
        ArgumentGuard.ValidateInRange<int>(byteOffset, "byteOffset", 0, 65535);
        ArgumentGuard.ValidateInRange<int>(bitOffset, "bitOffset", 0, 7);
        this.plcArea = plcArea;
        this.plcRawType = plcRawType;
        this.byteOffset = byteOffset;
        this.bitOffset = bitOffset;
    }

    /// <summary>
    /// Byte-level address in data block plcTypeNumber: plcType must be DB, the block number must be
    /// 0 to 65535, and Bit is refused.
    /// </summary>
    [DebuggerStepThrough]
    public PlcAddress2(BlockKind plcType, int plcTypeNumber, Welrator.Advanced.PlcRawType plcRawType, int byteOffset)
        : this()
    {
        if (plcType == BlockKind.CT)
            throw new ArgumentException(SR.PlcAddressNotValidForCounter());
        if (plcType != BlockKind.DB)
            throw new ArgumentException(SR.PlcAddressOnlyDataBlockAddressWithDataBlock());
        ArgumentGuard.ValidateInRange<int>(plcTypeNumber, "plcTypeNumber", 0, 65535);
        if (plcRawType == Welrator.Advanced.PlcRawType.Bit)
            throw new ArgumentException(SR.PlcRawTypeUnknown());
        ArgumentGuard.ValidateInRange<int>(byteOffset, "byteOffset", 0, 65535);
        this.plcArea = BlockAddress.CreateDataBlock(plcTypeNumber);
        this.plcRawType = plcRawType;
        this.byteOffset = byteOffset;
    }

    /// <summary>
    /// Bit address in data block plcTypeNumber, with the same block rules as the byte overload plus
    /// a 0 to 7 bit range.
    /// </summary>
    [DebuggerStepThrough]
    public PlcAddress2(BlockKind plcType, int plcTypeNumber, Welrator.Advanced.PlcRawType plcRawType, int byteOffset, int bitOffset)
        : this()
    {
        if (plcType == BlockKind.CT)
            throw new ArgumentException(SR.PlcAddressNotValidForCounter());
        if (plcType != BlockKind.DB)
            throw new ArgumentException(SR.PlcAddressOnlyDataBlockAddressWithDataBlock());
        ArgumentGuard.ValidateInRange<int>(plcTypeNumber, "plcTypeNumber", 0, 65535);
        if (plcRawType != Welrator.Advanced.PlcRawType.Bit)
            throw new ArgumentException(SR.PlcRawTypeNotBit());
        ArgumentGuard.ValidateInRange<int>(byteOffset, "byteOffset", 0, 65535);
        ArgumentGuard.ValidateInRange<int>(bitOffset, "bitOffset", 0, 7);
        this.plcArea = BlockAddress.CreateDataBlock(plcTypeNumber);
        this.plcRawType = plcRawType;
        this.byteOffset = byteOffset;
        this.bitOffset = bitOffset;
    }

    /// <summary>
    /// Byte-level address in an area built from plcType alone; DB is refused here, because only the
    /// overloads that take plcTypeNumber build data block addresses.
    /// </summary>
    [DebuggerStepThrough]
    public PlcAddress2(BlockKind plcType, Welrator.Advanced.PlcRawType plcRawType, int byteOffset)
        : this()
    {
        if (plcType == BlockKind.CT)
            throw new ArgumentException(SR.PlcAddressNotValidForCounter());
        if (plcType == BlockKind.DB)
            throw new ArgumentException(SR.PlcAddressBitAddressOnlyWithDataBlock());
        if (plcRawType == Welrator.Advanced.PlcRawType.Bit)
            throw new ArgumentException(SR.PlcRawTypeUnknown());
        ArgumentGuard.ValidateInRange<int>(byteOffset, "byteOffset", 0, 65535);
        this.plcArea = BlockAddress.Create(plcType);
        this.plcRawType = plcRawType;
        this.byteOffset = byteOffset;
    }

    /// <summary>
    /// Bit address in an area built from plcType alone; DB, T, C and CT are all refused, and
    /// bitOffset must be 0 to 7.
    /// </summary>
    [DebuggerStepThrough]
    public PlcAddress2(BlockKind plcType, Welrator.Advanced.PlcRawType plcRawType, int byteOffset, int bitOffset)
        : this()
    {
        if (plcType == BlockKind.CT)
            throw new ArgumentException(SR.PlcAddressNotValidForCounter());
        if (plcType == BlockKind.DB)
            throw new ArgumentException(SR.PlcAddressBitAddressOnlyWithDataBlock());
        if (plcType == BlockKind.T || plcType == BlockKind.C)
            throw new ArgumentException(SR.PlcAddressOnlyBitAddressWithTimerOrInput());
        if (plcRawType != Welrator.Advanced.PlcRawType.Bit)
            throw new ArgumentException(SR.PlcRawTypeNotBit());
        ArgumentGuard.ValidateInRange<int>(byteOffset, "byteOffset", 0, 65535);
        ArgumentGuard.ValidateInRange<int>(bitOffset, "bitOffset", 0, 7);
        this.plcArea = BlockAddress.Create(plcType);
        this.plcRawType = plcRawType;
        this.byteOffset = byteOffset;
        this.bitOffset = bitOffset;
    }

    /// <summary>
    /// Rebuilds the address from the values GetObjectData wrote; only a DB area uses the stored
    /// number, and no range checks run on the restored values.
    /// </summary>
    protected PlcAddress2(SerializationInfo info, StreamingContext context)
        : this()
    {
        ArgumentGuard.ValidateNotNull(info, "info", false);
        this.bitOffset = info.GetInt32("bitOffset");
        this.byteOffset = info.GetInt32("byteOffset");
        int plcAreaNumber = info.GetInt32("plcAreaNumber");
        BlockKind plcType = (BlockKind)info.GetInt32("plcType");
        if (plcType == BlockKind.DB)
            this.plcArea = BlockAddress.CreateDataBlock(plcAreaNumber);
        else
            this.plcArea = BlockAddress.Create(plcType);
        this.plcRawType = (Welrator.Advanced.PlcRawType)info.GetInt32("plcRawType");
    }

    /// <summary>
    /// Starting state for the other constructors and for Offset and Parse: no bit part and no
    /// source text.
    /// </summary>
    [DebuggerStepThrough]
    private PlcAddress2()
    {
        bitOffset = -1;
        s7Address = String.Empty;
    }

    /// <summary>
    /// Parse and TryParse try the Plc pattern before the Iec one, so text that matches both is read
    /// as Plc notation.
    /// </summary>
    private static readonly PatternRegex2 RegexPlcPlc = new PatternRegex2(NativeStandard.Plc);
    private static readonly PatternRegex2 RegexPlcIec = new PatternRegex2(NativeStandard.Iec);

    public int GetBitIndex()
    {
        return this.bitOffset;
    }

    public int GetByteOffset()
    {
        return this.byteOffset;
    }

    public BlockAddress GetArea()
    {
        return this.plcArea;
    }

    public int GetAreaNumber()
    {
        return this.plcArea.GetNumber();
    }

    public BlockKind GetAreaType()
    {
        return this.plcArea.GetKind();
    }

    public string GetText()
    {
        return this.s7Address;
    }

    public Welrator.Advanced.PlcRawType GetDataType()
    {
        return this.plcRawType;
    }

    public NativeStandard GetSyntax()
    {
        return this.plcParseNotation;
    }

    /// <summary>
    /// Only a is checked for null; a null b counts as smaller because CompareTo returns 1 for it,
    /// so a &lt; null is false.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator <(PlcAddress2 a, PlcAddress2 b)
    {
        ArgumentGuard.ValidateNotNull(a, "a", false);

        return a.CompareTo(b) < 0;
    }

    [DebuggerStepThrough]
    public static bool operator <=(PlcAddress2 a, PlcAddress2 b)
    {
        ArgumentGuard.ValidateNotNull(a, "a", false);

        return a.CompareTo(b) <= 0;
    }

    [DebuggerStepThrough]
    public static bool operator !=(PlcAddress2 a, PlcAddress2 b)
    {
        return !(a == b);
    }

    /// <summary>
    /// Null-safe: two nulls are equal, and otherwise equality means CompareTo returns 0, so source
    /// text and notation play no part.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator ==(PlcAddress2 a, PlcAddress2 b)
    {
        if ((object)a == null)
            return (object)b == null;

        return a.Equals(b);
    }

    /// <summary>
    /// &gt; and &gt;= swap their operands, so the null check of &lt; and &lt;= applies to b here.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator >(PlcAddress2 a, PlcAddress2 b)
    {
        return b < a;
    }

    [DebuggerStepThrough]
    public static bool operator >=(PlcAddress2 a, PlcAddress2 b)
    {
        return b <= a;
    }

    /// <summary>
    /// Any string converts through Parse, so text that cannot be parsed throws FormatException at
    /// the assignment.
    /// </summary>
    [DebuggerStepThrough]
    public static implicit operator PlcAddress2(string s)
    {
        return Parse(s);
    }

    /// <summary>
    /// Keeps the first of each set of equal addresses, in input order. Contains compares each
    /// element with every address already kept, so the cost grows with the square of the count.
    /// Example: DB1 byte 0, then M byte 2, then DB1 byte 0 again yields the first two.
    /// </summary>
    public static IEnumerable<PlcAddress2> Distinct(IEnumerable<PlcAddress2> address)
    {
        ArgumentGuard.ValidateNotNull(address, "address", false);

        List<PlcAddress2> plcAddress = new List<PlcAddress2>();
        foreach (PlcAddress2 pa in address)
        {
            if (!plcAddress.Contains(pa))
                plcAddress.Add(pa);
        }
        return plcAddress.ToArray();
    }

    /// <summary>
    /// Adds each address to a list under its area, in the order met. The cast back to List is valid
    /// because this method creates every value as a List, and which areas share a key depends on
    /// BlockAddress equality.
    /// </summary>
    public static IDictionary<BlockAddress, IEnumerable<PlcAddress2>> GroupByArea(IEnumerable<PlcAddress2> address)
    {
        ArgumentGuard.ValidateNotNull(address, "address", false);

        Dictionary<BlockAddress, IEnumerable<PlcAddress2>> group = new Dictionary<BlockAddress, IEnumerable<PlcAddress2>>();
        foreach (PlcAddress2 a in address)
        {
            if (group.ContainsKey(a.plcArea))
                ((List<PlcAddress2>)group[a.plcArea]).Add(a);
            else
                group.Add(a.plcArea, new List<PlcAddress2>() { a });
        }
        return group;
    }

    /// <summary>
    /// Returns null for an empty sequence; on ties the first address stays, because only a strictly
    /// greater one replaces max.
    /// </summary>
    public static PlcAddress2 Max(IEnumerable<PlcAddress2> address)
    {
        ArgumentGuard.ValidateNotNull(address, "address", false);

        PlcAddress2 max = null;
        foreach (PlcAddress2 a in address)
        {
            if (max == null || max < a)
                max = a;
        }
        return max;
    }

    public static PlcAddress2 Max(PlcAddress2[] address)
    {
        return Max((IEnumerable<PlcAddress2>)address);
    }

    /// <summary>
    /// Returns null for an empty sequence; min &gt; a runs as a &lt; min, so each element is
    /// checked for null.
    /// </summary>
    public static PlcAddress2 Min(IEnumerable<PlcAddress2> address)
    {
        ArgumentGuard.ValidateNotNull(address, "address", false);

        PlcAddress2 min = null;
        foreach (PlcAddress2 a in address)
        {
            if (min == null || min > a)
                min = a;
        }
        return min;
    }

    public static PlcAddress2 Min(PlcAddress2[] address)
    {
        return Min((IEnumerable<PlcAddress2>)address);
    }

    /// <summary>
    /// Throws FormatException when neither notation matches or the private Parse rejects the
    /// numbers. On success the original text and the notation used are stored on the result.
    /// </summary>
    [DebuggerStepThrough]
    public static PlcAddress2 Parse(string s)
    {
        PlcAddress2 plcAddress = null;
        GroupCollection groups = null;
        NativeStandard plcParseNotation = NativeStandard.Iec;

        if (RegexPlcPlc.IsMatch(s))
        {
            groups = RegexPlcPlc.Match(s).Groups;
            plcParseNotation = NativeStandard.Plc;
        }
        else if (RegexPlcIec.IsMatch(s))
        {
            groups = RegexPlcIec.Match(s).Groups;
            plcParseNotation = NativeStandard.Iec;
        }

        if (groups != null)
            plcAddress = Parse(groups, plcParseNotation);

        if (plcAddress == null)
            throw new FormatException(SR.PlcAddressParse());

        plcAddress.s7Address = s;
        plcAddress.plcParseNotation = plcParseNotation;

        return plcAddress;
    }

    /// <summary>
    /// Returns false for null text and, unlike Parse, reports a failed match or rejected numbers as
    /// false with address left null.
    /// </summary>
    [DebuggerStepThrough]
    public static bool TryParse(string s, out PlcAddress2 address)
    {
        address = null;

        if (s == null)
            return false;

        bool b = true;
        GroupCollection? groups = null;
        NativeStandard plcParseNotation = NativeStandard.Iec;

        if (RegexPlcPlc.IsMatch(s))
        {
            groups = RegexPlcPlc.Match(s).Groups;
            plcParseNotation = NativeStandard.Plc;
        }
        else if (RegexPlcIec.IsMatch(s))
        {
            groups = RegexPlcIec.Match(s).Groups;
            plcParseNotation = NativeStandard.Iec;
        }
        else
        {
            b = false;
        }

        if (groups != null)
        {
            address = Parse(groups, plcParseNotation);
            if (address != null)
            {
                address.s7Address = s;
                address.plcParseNotation = plcParseNotation;
            }
        }

        // b is false only when no pattern matched, and then groups and address are both null.
        return b && address != null;
    }

    public override int CompareTo(object obj)
    {
        return CompareTo(obj as PlcAddress2);
    }

    /// <summary>
    /// Orders by area kind, then area number, byte offset, bit offset and finally raw type, with
    /// null sorting before any address. Example: in the same area and byte, an address with
    /// bitOffset -1 sorts before bit 0, and bit 0 sorts before bit 5.
    /// </summary>
    public int CompareTo(PlcAddress2? plcAddress)
    {
        if (plcAddress == null)
            return 1;

        if (plcArea.GetKind() != plcAddress.plcArea.GetKind())
        {
            if (plcArea.GetKind() > plcAddress.plcArea.GetKind())
                return 1;
            else
                return -1;
        }

        if (plcArea.GetNumber() != plcAddress.plcArea.GetNumber())
        {
            if (plcArea.GetNumber() > plcAddress.plcArea.GetNumber())
                return 1;
            else
                return -1;
        }

        if (byteOffset != plcAddress.byteOffset)
        {
            if (byteOffset > plcAddress.byteOffset)
                return 1;
            else
                return -1;
        }

        if (bitOffset != plcAddress.bitOffset)
        {
            if (bitOffset > plcAddress.bitOffset)
                return 1;
            else
                return -1;
        }

        if (plcRawType != plcAddress.plcRawType)
        {
            if (plcRawType > plcAddress.plcRawType)
                return 1;
            else
                return -1;
        }

        return 0;
    }

    public override bool Equals(object? obj)
    {
        return Equals(obj as PlcAddress2);
    }

    public bool Equals(PlcAddress2? plcAddress)
    {
        return CompareTo(plcAddress) == 0;
    }

    /// <summary>
    /// Returns the address right after this one with the same raw type, through ConvertTo.
    /// </summary>
    public PlcAddress2 ToSameTypeAddress()
    {

        return this.ConvertTo(plcRawType);
    }

    /// <summary>
    /// Moves past this address, then rebuilds the result at the new byte as the requested raw type.
    /// A Bit source moves one bit when the target is Bit and one byte otherwise; other sources move
    /// by the size of their own raw type. Example: bit 3.7 to Bit carries to 4.0, and bit 3.2 to
    /// Byte becomes byte 4.
    /// </summary>
    public PlcAddress2 ConvertTo(Welrator.Advanced.PlcRawType plcRawType)
    {
        PlcAddress2 plcAddress = null;

        if (this.plcRawType == Welrator.Advanced.PlcRawType.Bit)
        {
            if (plcRawType == Welrator.Advanced.PlcRawType.Bit)
                plcAddress = this.Offset(0, 0, 1);
            else
                plcAddress = this.Offset(0, 1);
        }
        else
        {
            plcAddress = this.Offset(0, RawTypeConverter.GetSize(this.plcRawType, true));
        }

        // A source that is not Bit keeps bitOffset -1 through Offset, so a Bit target starts at
        // bit 0 of the new byte.
        if (plcRawType == Welrator.Advanced.PlcRawType.Bit)
        {
            int bitOffset = plcAddress.bitOffset;
            if (bitOffset == -1)
                bitOffset = 0;
            plcAddress = new BitValue(plcAddress.plcArea, plcAddress.byteOffset, bitOffset);
        }
        else if (plcRawType == Welrator.Advanced.PlcRawType.Byte)
        {
            plcAddress = new PlcByte2(plcAddress.plcArea, plcAddress.byteOffset);
        }
        else if (plcRawType == Welrator.Advanced.PlcRawType.Word)
        {
            plcAddress = new WordTag(plcAddress.plcArea, plcAddress.byteOffset);
        }
        else if (plcRawType == Welrator.Advanced.PlcRawType.DWord)
        {
            plcAddress = new DWordValue(plcAddress.plcArea, plcAddress.byteOffset);
        }
        else if (plcRawType == Welrator.Advanced.PlcRawType.LWord)
        {
            plcAddress = new LWordTag(plcAddress.plcArea, plcAddress.byteOffset);
        }

        // For a raw type other than these five, the shifted address keeps the source's raw type.
        return plcAddress;
    }

    /// <summary>
    /// Hashes the Plc-notation text, which comes from the same fields CompareTo checks, so equal
    /// addresses hash alike.
    /// </summary>
    public override int GetHashCode()
    {
        return Format(NativeStandard.Plc).GetHashCode();
    }

    /// <summary>
    /// Writes the five values that the serialization constructor reads back; the source text and
    /// notation are not stored.
    /// </summary>
    [SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        ArgumentGuard.ValidateNotNull(info, "info", false);

        info.AddValue("bitOffset", bitOffset);
        info.AddValue("byteOffset", byteOffset);
        info.AddValue("plcAreaNumber", plcArea.GetNumber());
        info.AddValue("plcType", (int)plcArea.GetKind());
        info.AddValue("plcRawType", (int)plcRawType);
    }

    public PlcAddress2 Offset(int numberOffset)
    {
        return this.Offset(numberOffset, 0, 0);
    }

    public PlcAddress2 Offset(int numberOffset, int byteOffset)
    {
        return this.Offset(numberOffset, byteOffset, 0);
    }

    /// <summary>
    /// Returns a new address shifted by whole areas, bytes and bits, carrying bits over 7 into
    /// bytes and, in a data block, bytes over 65535 into the block number. Example: Bit 10.6 plus 3
    /// bits gives bit 9, which carries to 11.1, and byte 65535 plus 1 in DB 5 gives byte 0 of DB 6.
    /// Carries only go upward, so a byte result below 0, or above 65535 in another area, fails the
    /// range check.
    /// </summary>
    public PlcAddress2 Offset(int numberOffset, int byteOffset, int bitOffset)
    {
        // Add the offsets
        int number = this.plcArea.GetNumber() + numberOffset;
        int bo = this.byteOffset + byteOffset;
        // -1 counts as bit 0 here, so byte-level addresses can also be shifted by bits.
        int bno = (this.bitOffset == -1 ? 0 : this.bitOffset) + bitOffset;

        // Correct the offset over the borders
        for (; bno > 7; bno -= 8)
        {
            bo++;
        }
        for (; bo > 65535 && this.plcArea.GetKind() == BlockKind.DB; bo -= 65536)
        {
            number++;
        }

        // Test Offsets
        if (this.plcArea.GetKind() == BlockKind.DB)
            ArgumentGuard.ValidateInRange<int>(number, "plcTypeNumber", 0, 65535);
        ArgumentGuard.ValidateInRange<int>(bo, "byteOffset", 0, 65535);
        // The bit result is checked and stored only for Bit addresses; others keep bitOffset -1
        // from the private constructor.
        if (this.plcRawType == Welrator.Advanced.PlcRawType.Bit)
            ArgumentGuard.ValidateInRange<int>(bno, "bitOffset", 0, 7);

        PlcAddress2 a = new PlcAddress2();
        if (this.plcArea.GetKind() == BlockKind.DB)
            a.plcArea = BlockAddress.CreateDataBlock(number);
        else
            a.plcArea = this.plcArea;
        a.plcRawType = this.plcRawType;
        a.byteOffset = bo;
        if (this.plcRawType == Welrator.Advanced.PlcRawType.Bit)
            a.bitOffset = bno;

        return a;
    }

    /// <summary>
    /// Uses Iec notation with the Default text case.
    /// </summary>
    public override string ToString()
    {
        return this.Format(NativeStandard.Iec, PlcAddressFormatCode.Default);
    }

    public string Format(NativeStandard plcParseNotation)
    {
        return this.Format(plcParseNotation, PlcAddressFormatCode.Default);
    }

    /// <summary>
    /// Picks a template by raw type and area kind, then fills it from the area name for the
    /// notation, the area number (-1 becomes 1), the raw type name, the byte offset and the bit
    /// offset (-1 becomes 0). Data block addresses formatted in the Default case get a leading "I".
    /// </summary>
    public string Format(NativeStandard plcParseNotation, PlcAddressFormatCode textCase)
    {
        string t = null;

        if (plcRawType == Welrator.Advanced.PlcRawType.Bit)
        {
            if (plcArea.GetKind() == BlockKind.DB)
                t = "{0}{1}.{2}";
            else
                t = "{0}{1}{2}";
        }
        else
        {
            t = "{0}{1}.{2}{3}";
        }
        if (plcArea.GetKind() == BlockKind.DB && textCase == PlcAddressFormatCode.Default)
            t = "I" + t;
        int i = plcArea.GetNumber() == -1 ? 1 : plcArea.GetNumber();
        int j = bitOffset == -1 ? 0 : bitOffset;

        string s = DataTypeMapper.ToName(plcArea.GetKind(), plcParseNotation);
        string r = RawTypeConverter.GetName(plcRawType);

        return StringExtensions.FormatInvariant(t, new object[] { s, i, r, byteOffset, j });
    }

    /// <summary>
    /// Turns the match groups into an address and returns null, rather than throwing, when a number
    /// is out of range or a required part is missing; the public callers turn null into
    /// FormatException or false.
    /// </summary>
    [DebuggerStepThrough]
    private static PlcAddress2 Parse(GroupCollection groups, NativeStandard plcParseNotation)
    {
        PlcAddress2 plcAddress = new PlcAddress2();

        BlockKind plcType = DataTypeMapper.Parse(groups[PatternRegex2.Separator].Value, plcParseNotation);
        int o; // plcTypeNumber
        int i;
        string s;

        // DB-Number
        s = groups[PatternRegex2.Leading].Value;
        // -1 marks an absent number: a data block rejects it, while other areas never use it.
        o = -1;
        if (!string.IsNullOrEmpty(s))
        {
            o = int.Parse(s);
        }
        if (o > 65535)
        {
            return null;
        }
        if (plcType == BlockKind.DB)
        {
            if (o < 0)
                return null;
            plcAddress.plcArea = BlockAddress.CreateDataBlock(o);
        }
        else
        {
            plcAddress.plcArea = BlockAddress.Create(plcType);
        }

        // Raw-Type
        s = groups[PatternRegex2.Body].Value;
        // With no type text, T and C areas default to Byte and all other areas to Bit.
        if (string.IsNullOrEmpty(s))
        {
            if (plcType == BlockKind.T || plcType == BlockKind.C)
                plcAddress.plcRawType = Welrator.Advanced.PlcRawType.Byte;
            else
                plcAddress.plcRawType = Welrator.Advanced.PlcRawType.Bit;
        }
        else
        {
            plcAddress.plcRawType = RawTypeConverter.FromText(s);
        }

        // Byte-Address
        s = groups[PatternRegex2.Terminator].Value;
        i = -1;
        if (!string.IsNullOrEmpty(s))
        {
            i = int.Parse(s);
        }
        if (i > 65535)
        {
            return null;
        }
        plcAddress.byteOffset = i;

        // Bit-Address
        s = groups[PatternRegex2.Suffix].Value;
        i = -1;
        if (!string.IsNullOrEmpty(s))
        {
            i = int.Parse(s);
        }
        // Bit numbers above 7 reject the text, and a Bit address must have a bit number.
        if (i > 7)
        {
            return null;
        }
        if (plcAddress.plcRawType == Welrator.Advanced.PlcRawType.Bit)
        {
            if (i < 0)
                return null;
        }
        plcAddress.bitOffset = i;

        // Rebuilds the result as the typed subclass for the five known raw types; the caller sets
        // the source text and notation afterwards.
        if (plcAddress.plcRawType == Welrator.Advanced.PlcRawType.Bit)
        {
            plcAddress = new BitValue(plcAddress.plcArea, plcAddress.byteOffset, plcAddress.bitOffset);
        }
        else if (plcAddress.plcRawType == Welrator.Advanced.PlcRawType.Byte)
        {
            plcAddress = new PlcByte2(plcAddress.plcArea, plcAddress.byteOffset);
        }
        else if (plcAddress.plcRawType == Welrator.Advanced.PlcRawType.Word)
        {
            plcAddress = new WordTag(plcAddress.plcArea, plcAddress.byteOffset);
        }
        else if (plcAddress.plcRawType == Welrator.Advanced.PlcRawType.DWord)
        {
            plcAddress = new DWordValue(plcAddress.plcArea, plcAddress.byteOffset);
        }
        else if (plcAddress.plcRawType == Welrator.Advanced.PlcRawType.LWord)
        {
            plcAddress = new LWordTag(plcAddress.plcArea, plcAddress.byteOffset);
        }

        return plcAddress;
    }
}
