/*
 * Represents a PLC memory location as an area (a block reference), a byte offset, an optional bit
 * offset and a raw data type, and converts it to and from text. Parse and TryParse try the German
 * pattern before the international one, then hand the regex groups to FromGroups for range checks
 * and construction. Format writes an address back in either style. Constructors and Advance
 * enforce the same limits: bytes and data block numbers from 0 to 65535, bits from 0 to 7, and a
 * bit offset exactly when the type is Bit. Ordering, equality and hashing rest on area kind, block
 * number, byte, bit and type, so the parsed text and style never affect them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text.RegularExpressions;
using WelveTia.Advanced;

/// <summary>
/// Serialized through GetObjectData and the protected serialization constructor, which exchange
/// five integers; text and style are not part of that data.
/// </summary>
[Serializable]
internal class Connection : Address, IEquatable<Connection>, IComparable<Connection>
{
    /// <summary>
    /// -1 marks an address with no bit; the private constructor sets it, and only Bit-typed
    /// addresses overwrite it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int bitOffset;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int byteOffset;

    /// <summary>
    /// Holds the area and, for data blocks, the block number; comparisons, grouping and Advance all
    /// read the kind and number from here.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BlockReference block;

    /// <summary>
    /// The string an address was parsed from; empty for addresses built by constructors, Advance or
    /// deserialization, and ignored by equality.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string text;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcRawType dataType;

    /// <summary>
    /// Records which pattern matched during parsing and otherwise keeps its default; Format does
    /// not read it, since it takes the style as an argument.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AddressStyle style;

    /// <summary>
    /// Shared read-only patterns used by both Parse and TryParse, with German always tried first.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly AddressPattern germanPattern = new AddressPattern(AddressStyle.German);

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private static readonly AddressPattern internationalPattern = new AddressPattern(AddressStyle.International);

    public int GetBitOffset()
    {
        return bitOffset;
    }

    public int GetByteOffset()
    {
        return byteOffset;
    }

    public BlockReference GetArea()
    {
        return block;
    }

    public int GetAreaNumber()
    {
        return block.GetNumber();
    }

    public AreaKind GetAreaType()
    {
        return block.GetAreaKind();
    }

    public string GetText()
    {
        return text;
    }

    public PlcRawType GetDataType()
    {
        return dataType;
    }

    public AddressStyle GetStyle()
    {
        return style;
    }

    /// <summary>
    /// Builds a non-bit address in an existing area. Checks run in this order: null area, undefined
    /// kind, Bit type (which needs the four-argument form), then byte range 0 to 65535. bitOffset
    /// stays -1.
    /// </summary>
    [DebuggerStepThrough]
    public Connection(BlockReference area, PlcRawType type, int byteIndex)
        : this()
    {
        ArgumentGuard.NotNull((object)area, StringResolver.GetString(1496446628), false);
        if (area.GetAreaKind() == AreaKind.Undefined)
        {
            throw new ArgumentException(ErrorMessages.InvalidArea());
        }
        if (type == PlcRawType.Bit)
        {
            throw new ArgumentException(ErrorMessages.BitTypeRequiresBitOffset());
        }
        ArgumentGuard.InRange<int>((IComparable<int>)byteIndex, StringResolver.GetString(1496446682), 0, 65535);
        block = area;
        dataType = type;
        byteOffset = byteIndex;
    }

    /// <summary>
    /// Builds a bit address in an existing area. Timer and counter areas are rejected, the type
    /// must be Bit, and the bit must lie in 0 to 7.
    /// </summary>
    [DebuggerStepThrough]
    public Connection(BlockReference area, PlcRawType type, int byteIndex, int bitIndex)
        : this()
    {
        ArgumentGuard.NotNull((object)area, StringResolver.GetString(1496446628), false);
        AreaKind kind = area.GetAreaKind();
        if (kind == AreaKind.Undefined)
        {
            throw new ArgumentException(ErrorMessages.InvalidArea());
        }
        if (kind == AreaKind.Timer || kind == AreaKind.Counter)
        {
            throw new ArgumentException(ErrorMessages.BitNotSupportedForArea());
        }
        if (type != PlcRawType.Bit)
        {
            throw new ArgumentException(ErrorMessages.BitOffsetRequiresBitType());
        }
        ArgumentGuard.InRange<int>((IComparable<int>)byteIndex, StringResolver.GetString(1496446682), 0, 65535);
        ArgumentGuard.InRange<int>((IComparable<int>)bitIndex, StringResolver.GetString(1496446667), 0, 7);
        block = area;
        dataType = type;
        byteOffset = byteIndex;
        bitOffset = bitIndex;
    }

    /// <summary>
    /// Builds a data block address from a number. The kind argument only serves as a check and must
    /// be DataBlock; the number must lie in 0 to 65535 before the reference is created.
    /// </summary>
    [DebuggerStepThrough]
    public Connection(AreaKind kind, int number, PlcRawType type, int byteIndex)
        : this()
    {
        if (kind == AreaKind.Undefined)
        {
            throw new ArgumentException(ErrorMessages.InvalidArea());
        }
        if (kind != AreaKind.DataBlock)
        {
            throw new ArgumentException(ErrorMessages.DataBlockAreaRequired());
        }
        // The number is checked only after the kind, so a non-DataBlock kind fails first whatever
        // the number.
        ArgumentGuard.InRange<int>((IComparable<int>)number, StringResolver.GetString(1496446715), 0, 65535);
        if (type == PlcRawType.Bit)
        {
            throw new ArgumentException(ErrorMessages.BitTypeRequiresBitOffset());
        }
        ArgumentGuard.InRange<int>((IComparable<int>)byteIndex, StringResolver.GetString(1496446682), 0, 65535);
        block = BlockReference.ForDataBlock(number);
        dataType = type;
        byteOffset = byteIndex;
    }

    /// <summary>
    /// Bit form of the data block constructor: the same checks, plus a Bit type and a bit index of
    /// 0 to 7.
    /// </summary>
    [DebuggerStepThrough]
    public Connection(AreaKind kind, int number, PlcRawType type, int byteIndex, int bitIndex)
        : this()
    {
        if (kind == AreaKind.Undefined)
        {
            throw new ArgumentException(ErrorMessages.InvalidArea());
        }
        if (kind != AreaKind.DataBlock)
        {
            throw new ArgumentException(ErrorMessages.DataBlockAreaRequired());
        }
        ArgumentGuard.InRange<int>((IComparable<int>)number, StringResolver.GetString(1496446715), 0, 65535);
        if (type != PlcRawType.Bit)
        {
            throw new ArgumentException(ErrorMessages.BitOffsetRequiresBitType());
        }
        ArgumentGuard.InRange<int>((IComparable<int>)byteIndex, StringResolver.GetString(1496446682), 0, 65535);
        ArgumentGuard.InRange<int>((IComparable<int>)bitIndex, StringResolver.GetString(1496446667), 0, 7);
        block = BlockReference.ForDataBlock(number);
        dataType = type;
        byteOffset = byteIndex;
        bitOffset = bitIndex;
    }

    /// <summary>
    /// Builds an address in an area that has no number. DataBlock is rejected here because that
    /// kind needs a number, which the overloads taking one supply.
    /// </summary>
    [DebuggerStepThrough]
    public Connection(AreaKind kind, PlcRawType type, int byteIndex)
        : this()
    {
        if (kind == AreaKind.Undefined)
        {
            throw new ArgumentException(ErrorMessages.InvalidArea());
        }
        if (kind == AreaKind.DataBlock)
        {
            throw new ArgumentException(ErrorMessages.DataBlockNumberRequired());
        }
        if (type == PlcRawType.Bit)
        {
            throw new ArgumentException(ErrorMessages.BitTypeRequiresBitOffset());
        }
        ArgumentGuard.InRange<int>((IComparable<int>)byteIndex, StringResolver.GetString(1496446682), 0, 65535);
        block = BlockReference.ForArea(kind);
        dataType = type;
        byteOffset = byteIndex;
    }

    /// <summary>
    /// Builds a bit address in an area with no number. Data blocks, timers and counters are all
    /// rejected before the type and range checks run.
    /// </summary>
    [DebuggerStepThrough]
    public Connection(AreaKind kind, PlcRawType type, int byteIndex, int bitIndex)
        : this()
    {
        if (kind == AreaKind.Undefined)
        {
            throw new ArgumentException(ErrorMessages.InvalidArea());
        }
        if (kind == AreaKind.DataBlock)
        {
            throw new ArgumentException(ErrorMessages.DataBlockNumberRequired());
        }
        if (kind == AreaKind.Timer || kind == AreaKind.Counter)
        {
            throw new ArgumentException(ErrorMessages.BitNotSupportedForArea());
        }
        if (type != PlcRawType.Bit)
        {
            throw new ArgumentException(ErrorMessages.BitOffsetRequiresBitType());
        }
        ArgumentGuard.InRange<int>((IComparable<int>)byteIndex, StringResolver.GetString(1496446682), 0, 65535);
        ArgumentGuard.InRange<int>((IComparable<int>)bitIndex, StringResolver.GetString(1496446667), 0, 7);
        block = BlockReference.ForArea(kind);
        dataType = type;
        byteOffset = byteIndex;
        bitOffset = bitIndex;
    }

    /// <summary>
    /// Rebuilds the block from the stored kind and number: data blocks get their number back, while
    /// other kinds go through ForArea and drop it. Text stays empty and style keeps its default,
    /// because neither is stored.
    /// </summary>
    protected Connection(SerializationInfo info, StreamingContext context)
        : this()
    {
        ArgumentGuard.NotNull((object)info, StringResolver.GetString(1496446695), false);
        bitOffset = info.GetInt32(StringResolver.GetString(1496446234));
        byteOffset = info.GetInt32(StringResolver.GetString(1496446218));
        int number = info.GetInt32(StringResolver.GetString(1496446267));
        AreaKind kind = (AreaKind)info.GetInt32(StringResolver.GetString(1496446247));
        if (kind == AreaKind.DataBlock)
        {
            block = BlockReference.ForDataBlock(number);
        }
        else
        {
            block = BlockReference.ForArea(kind);
        }
        dataType = (PlcRawType)info.GetInt32(StringResolver.GetString(1496446289));
    }

    /// <summary>
    /// Common starting point for the other constructors, Advance and FromGroups: it begins with no
    /// bit and empty text.
    /// </summary>
    [DebuggerStepThrough]
    private Connection()
    {
        bitOffset = -1;
        text = string.Empty;
    }

    /// <summary>
    /// Left must not be null. A null right sorts below any address, because CompareTo(null) returns
    /// 1.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator <(Connection left, Connection right)
    {
        ArgumentGuard.NotNull((object)left, StringResolver.GetString(1496446279), false);
        return left.CompareTo(right) < 0;
    }

    [DebuggerStepThrough]
    public static bool operator <=(Connection left, Connection right)
    {
        ArgumentGuard.NotNull((object)left, StringResolver.GetString(1496446279), false);
        return left.CompareTo(right) <= 0;
    }

    [DebuggerStepThrough]
    public static bool operator !=(Connection left, Connection right)
    {
        return !(left == right);
    }

    /// <summary>
    /// Two nulls are equal, and null never equals a non-null address; otherwise equality means
    /// CompareTo returns 0.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator ==(Connection left, Connection right)
    {
        // Casts to object so the null test does not call this operator again.
        if ((object)left == null)
        {
            return (object)right == null;
        }
        return left.Equals(right);
    }

    /// <summary>
    /// Implemented by swapping the operands, so here the right operand is the one that must not be
    /// null.
    /// </summary>
    [DebuggerStepThrough]
    public static bool operator >(Connection left, Connection right)
    {
        return right < left;
    }

    [DebuggerStepThrough]
    public static bool operator >=(Connection left, Connection right)
    {
        return right <= left;
    }

    /// <summary>
    /// Lets a string be used where a Connection is expected; a string that cannot be parsed throws
    /// FormatException from Parse.
    /// </summary>
    [DebuggerStepThrough]
    public static implicit operator Connection(string value)
    {
        return Parse(value);
    }

    /// <summary>
    /// Keeps the first of each set of equal addresses, in input order. Contains goes through
    /// Equals, so each item costs a linear scan and the whole pass is quadratic. The result is
    /// returned as an array.
    /// </summary>
    public static IEnumerable<Connection> Distinct(IEnumerable<Connection> addresses)
    {
        ArgumentGuard.NotNull((object)addresses, StringResolver.GetString(1496446330), false);
        List<Connection> result = new List<Connection>();
        foreach (Connection address in addresses)
        {
            if (!result.Contains(address))
            {
                result.Add(address);
            }
        }
        return result.ToArray();
    }

    /// <summary>
    /// Buckets addresses by block reference in input order; matching keys relies on
    /// BlockReference's own equality and hashing. Each value is created as a List, which is why the
    /// add path can cast it back.
    /// </summary>
    public static IDictionary<BlockReference, IEnumerable<Connection>> GroupByArea(IEnumerable<Connection> addresses)
    {
        ArgumentGuard.NotNull((object)addresses, StringResolver.GetString(1496446330), false);
        Dictionary<BlockReference, IEnumerable<Connection>> result = new Dictionary<BlockReference, IEnumerable<Connection>>();
        foreach (Connection address in addresses)
        {
            if (result.ContainsKey(address.block))
            {
                ((List<Connection>)result[address.block]).Add(address);
            }
            else
            {
                result.Add(address.block, new List<Connection> { address });
            }
        }
        return result;
    }

    /// <summary>
    /// Returns null for an empty sequence. An address replaces the current result only if it is
    /// strictly greater, so among equal maxima the first one wins.
    /// </summary>
    public static Connection Max(IEnumerable<Connection> addresses)
    {
        ArgumentGuard.NotNull((object)addresses, StringResolver.GetString(1496446330), false);
        Connection result = null;
        foreach (Connection address in addresses)
        {
            if (result == null || result < address)
            {
                result = address;
            }
        }
        return result;
    }

    public static Connection Max(Connection[] addresses)
    {
        return Max((IEnumerable<Connection>)addresses);
    }

    /// <summary>
    /// Mirror of Max using &gt;: it returns null for an empty sequence and keeps the first of
    /// several equal minima.
    /// </summary>
    public static Connection Min(IEnumerable<Connection> addresses)
    {
        ArgumentGuard.NotNull((object)addresses, StringResolver.GetString(1496446330), false);
        Connection result = null;
        foreach (Connection address in addresses)
        {
            if (result == null || result > address)
            {
                result = address;
            }
        }
        return result;
    }

    public static Connection Min(Connection[] addresses)
    {
        return Min((IEnumerable<Connection>)addresses);
    }

    /// <summary>
    /// A string that matches both patterns is read as German. A match that FromGroups rejects, such
    /// as a byte above 65535 or a data block with no number, throws the same FormatException as no
    /// match at all. On success the text and the matched style are stored on the result.
    /// </summary>
    [DebuggerStepThrough]
    public static Connection Parse(string value)
    {
        Connection result = null;
        GroupCollection groups = null;
        AddressStyle style = AddressStyle.International;
        if (germanPattern.IsMatch(value))
        {
            groups = germanPattern.Match(value).Groups;
            style = AddressStyle.German;
        }
        else if (internationalPattern.IsMatch(value))
        {
            groups = internationalPattern.Match(value).Groups;
            style = AddressStyle.International;
        }
        if (groups != null)
        {
            result = FromGroups(groups, style);
        }
        if (result == null)
        {
            throw new FormatException(StringResolver.GetString(1496446314));
        }
        result.text = value;
        result.style = style;
        return result;
    }

    /// <summary>
    /// Follows the same steps as Parse but never throws: it returns false, with result null, when
    /// neither pattern matches or FromGroups returns null.
    /// </summary>
    [DebuggerStepThrough]
    public static bool TryParse(string value, out Connection result)
    {
        result = null;
        bool matched = true;
        GroupCollection groups = null;
        AddressStyle style = AddressStyle.International;
        if (germanPattern.IsMatch(value))
        {
            groups = germanPattern.Match(value).Groups;
            style = AddressStyle.German;
        }
        else if (internationalPattern.IsMatch(value))
        {
            groups = internationalPattern.Match(value).Groups;
            style = AddressStyle.International;
        }
        else
        {
            matched = false;
        }
        if (groups != null)
        {
            result = FromGroups(groups, style);
            if (result != null)
            {
                result.text = value;
                result.style = style;
            }
        }
        return matched && result != null;
    }

    /// <summary>
    /// Any object that is not a Connection becomes null and so compares as smaller, giving a result
    /// of 1.
    /// </summary>
    public override int CompareTo(object obj)
    {
        return CompareTo(obj as Connection);
    }

    /// <summary>
    /// Orders by area kind (by enum value), then block number, byte offset, bit offset and data
    /// type. A missing bit is -1, so a Byte-typed address at byte 4 sorts before bit 4.0 of the
    /// same area.
    /// </summary>
    public int CompareTo(Connection other)
    {
        if (other == null)
        {
            return 1;
        }
        if (block.GetAreaKind() != other.block.GetAreaKind())
        {
            if ((int)block.GetAreaKind() > (int)other.block.GetAreaKind())
            {
                return 1;
            }
            return -1;
        }
        if (block.GetNumber() != other.block.GetNumber())
        {
            if (block.GetNumber() > other.block.GetNumber())
            {
                return 1;
            }
            return -1;
        }
        if (byteOffset != other.byteOffset)
        {
            if (byteOffset > other.byteOffset)
            {
                return 1;
            }
            return -1;
        }
        if (bitOffset != other.bitOffset)
        {
            if (bitOffset > other.bitOffset)
            {
                return 1;
            }
            return -1;
        }
        if (dataType != other.dataType)
        {
            if ((int)dataType > (int)other.dataType)
            {
                return 1;
            }
            return -1;
        }
        return 0;
    }

    public override bool Equals(object obj)
    {
        return Equals(obj as Connection);
    }

    /// <summary>
    /// Equality is exactly a zero comparison, so text and style are ignored and a null argument is
    /// never equal.
    /// </summary>
    public bool Equals(Connection other)
    {
        return CompareTo(other) == 0;
    }

    /// <summary>
    /// Calls ToDataType with the current type, so the result is moved forward by the steps
    /// ToDataType applies and rebuilt as that type's subclass.
    /// </summary>
    public Connection Normalize()
    {
        return ToDataType(dataType);
    }

    /// <summary>
    /// First moves past the current value: one bit when both types are Bit, one byte when leaving
    /// Bit, and otherwise the byte count GetSize gives for the current type. Bit 3.7 converted to
    /// Bit therefore becomes 4.0. Bit, Byte, Word and DWord targets are then rebuilt as the
    /// matching subclass; any other target returns the moved address with its old type.
    /// </summary>
    public Connection ToDataType(PlcRawType targetType)
    {
        Connection result = null;
        if (dataType == PlcRawType.Bit)
        {
            if (targetType == PlcRawType.Bit)
            {
                result = Advance(0, 0, 1);
            }
            else
            {
                result = Advance(0, 1);
            }
        }
        else
        {
            result = Advance(0, RawTypeConverter.GetSize(dataType, true));
        }
        if (targetType == PlcRawType.Bit)
        {
            // A source address that was not Bit still has bit -1 after Advance, so the new bit
            // address starts at bit 0 of the moved byte.
            int bit = result.bitOffset;
            if (bit == -1)
            {
                bit = 0;
            }
            result = new BitAddress(result.block, result.byteOffset, bit);
        }
        else if (targetType == PlcRawType.Byte)
        {
            result = new ByteAddress(result.block, result.byteOffset);
        }
        else if (targetType == PlcRawType.Word)
        {
            result = new WordAddress2(result.block, result.byteOffset);
        }
        else if (targetType == PlcRawType.DWord)
        {
            result = new DWordTag(result.block, result.byteOffset);
        }
        return result;
    }

    /// <summary>
    /// Hashes the German text, which is built only from fields that equality compares, so equal
    /// addresses always get the same hash.
    /// </summary>
    public override int GetHashCode()
    {
        return Format(AddressStyle.German).GetHashCode();
    }

    /// <summary>
    /// Writes the fields the serialization constructor reads back, storing the area as its kind and
    /// number rather than as an object; text and style are not written.
    /// </summary>
    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo info, StreamingContext context)
    {
        ArgumentGuard.NotNull((object)info, StringResolver.GetString(1496446695), false);
        info.AddValue(StringResolver.GetString(1496446234), bitOffset);
        info.AddValue(StringResolver.GetString(1496446218), byteOffset);
        info.AddValue(StringResolver.GetString(1496446267), block.GetNumber());
        info.AddValue(StringResolver.GetString(1496446247), (int)block.GetAreaKind());
        info.AddValue(StringResolver.GetString(1496446289), (int)dataType);
    }

    /// <summary>
    /// Moves only the block number. Areas other than data blocks keep their block in Advance, so
    /// for them this returns an address at the same location.
    /// </summary>
    public Connection Advance(int numberDelta)
    {
        return Advance(numberDelta, 0, 0);
    }

    public Connection Advance(int numberDelta, int byteDelta)
    {
        return Advance(numberDelta, byteDelta, 0);
    }

    /// <summary>
    /// Deltas add to the current values, with a missing bit counted as 0. Overflow carries upward:
    /// bit 6 plus 3 gives bit 1 of the next byte, and in a data block byte 65534 plus 4 gives byte
    /// 2 of the next block number.
    /// </summary>
    public Connection Advance(int numberDelta, int byteDelta, int bitDelta)
    {
        // For types other than Bit, the missing bit counts as 0 and the bit is computed only to
        // carry into the byte: bitDelta 9 gives bit 9, so the loop adds one byte and leaves bit 1.
        int number = block.GetNumber() + numberDelta;
        int byteIndex = byteOffset + byteDelta;
        int bitIndex = (bitOffset == -1 ? 0 : bitOffset) + bitDelta;
        for (; bitIndex > 7; bitIndex -= 8)
        {
            byteIndex++;
        }
        // Only data blocks carry a byte overflow into the next block number; in other areas a byte
        // above 65535 reaches the range check and throws.
        for (; block.GetAreaKind() == AreaKind.DataBlock && byteIndex > 65535; byteIndex -= 65536)
        {
            number++;
        }
        if (block.GetAreaKind() == AreaKind.DataBlock)
        {
            ArgumentGuard.InRange<int>((IComparable<int>)number, StringResolver.GetString(1496446715), 0, 65535);
        }
        ArgumentGuard.InRange<int>((IComparable<int>)byteIndex, StringResolver.GetString(1496446682), 0, 65535);
        // The bit range is checked only for Bit types, since other types discard the bit.
        if (dataType == PlcRawType.Bit)
        {
            ArgumentGuard.InRange<int>((IComparable<int>)bitIndex, StringResolver.GetString(1496446667), 0, 7);
        }
        // Results outside data blocks reuse this address's block, which is why numberDelta has no
        // effect there. Text and style are not carried over.
        Connection result = new Connection();
        if (block.GetAreaKind() == AreaKind.DataBlock)
        {
            result.block = BlockReference.ForDataBlock(number);
        }
        else
        {
            result.block = block;
        }
        result.dataType = dataType;
        result.byteOffset = byteIndex;
        if (dataType == PlcRawType.Bit)
        {
            result.bitOffset = bitIndex;
        }
        return result;
    }

    /// <summary>
    /// Uses the international style with no flags, while hashing uses German, so the two texts can
    /// differ.
    /// </summary>
    public override string ToString()
    {
        return Format(AddressStyle.International, FormatFlags.None);
    }

    public string Format(AddressStyle style)
    {
        return Format(style, FormatFlags.None);
    }

    /// <summary>
    /// Picks one of three resolved format strings, depending on whether the type is Bit and the
    /// area is a data block. The arguments are always passed in the order area name, number, type
    /// name, byte, bit.
    /// </summary>
    public string Format(AddressStyle style, FormatFlags flags)
    {
        string format = null;
        if (dataType == PlcRawType.Bit)
        {
            if (block.GetAreaKind() == AreaKind.DataBlock)
            {
                format = StringResolver.GetString(1496446344);
            }
            else
            {
                format = StringResolver.GetString(1496446389);
            }
        }
        else
        {
            format = StringResolver.GetString(1496446375);
        }
        // Any flag other than None drops the data block prefix.
        if (block.GetAreaKind() == AreaKind.DataBlock && flags == FormatFlags.None)
        {
            format = StringResolver.GetString(1496446416) + format;
        }
        // Missing values are printed with defaults: a number of -1 as 1, and a missing bit as 0.
        int number = ((block.GetNumber() == -1) ? 1 : block.GetNumber());
        int bit = ((bitOffset == -1) ? 0 : bitOffset);
        string areaName = TypeCodes.GetTypeName(block.GetAreaKind(), style);
        string typeName = RawTypeConverter.GetTypeName(dataType);
        return StringExtensions.FormatInvariant(format, new object[] { areaName, number, typeName, byteOffset, bit });
    }

    /// <summary>
    /// Turns regex groups into an address. Out-of-range values return null instead of throwing, so
    /// Parse can throw and TryParse can return false.
    /// </summary>
    [DebuggerStepThrough]
    private static Connection FromGroups(GroupCollection groups, AddressStyle style)
    {
        Connection result = new Connection();
        AreaKind kind = TypeCodes.ParseTypeCode(groups[AddressPattern.AreaGroup].Value, style);
        int number;
        int bit;
        int byteIndex;
        // An empty number group leaves -1; data blocks reject that below, and other areas take no
        // number.
        string numberText = groups[AddressPattern.NumberGroup].Value;
        number = -1;
        if (!string.IsNullOrEmpty(numberText))
        {
            number = int.Parse(numberText);
        }
        if (number > 65535)
        {
            return null;
        }
        if (kind == AreaKind.DataBlock)
        {
            if (number < 0)
            {
                return null;
            }
            result.block = BlockReference.ForDataBlock(number);
        }
        else
        {
            result.block = BlockReference.ForArea(kind);
        }
        // Without a type code, timers and counters default to Byte and every other area to Bit,
        // which then requires a bit group further down.
        string typeText = groups[AddressPattern.TypeGroup].Value;
        if (string.IsNullOrEmpty(typeText))
        {
            if (kind == AreaKind.Timer || kind == AreaKind.Counter)
            {
                result.dataType = PlcRawType.Byte;
            }
            else
            {
                result.dataType = PlcRawType.Bit;
            }
        }
        else
        {
            result.dataType = RawTypeConverter.ParseRawType(typeText);
        }
        string byteText = groups[AddressPattern.ByteGroup].Value;
        byteIndex = -1;
        if (!string.IsNullOrEmpty(byteText))
        {
            byteIndex = int.Parse(byteText);
        }
        if (byteIndex > 65535)
        {
            return null;
        }
        result.byteOffset = byteIndex;
        // An empty bit group leaves -1, which is accepted for types other than Bit and rejected
        // for Bit.
        string bitText = groups[AddressPattern.BitGroup].Value;
        bit = -1;
        if (!string.IsNullOrEmpty(bitText))
        {
            bit = int.Parse(bitText);
        }
        if (bit > 7)
        {
            return null;
        }
        if (result.dataType == PlcRawType.Bit && bit < 0)
        {
            return null;
        }
        result.bitOffset = bit;
        // The four raw types are rebuilt as their subclasses from the checked block and offsets;
        // any other type returns the base object filled in above.
        if (result.dataType == PlcRawType.Bit)
        {
            result = new BitAddress(result.block, result.byteOffset, result.bitOffset);
        }
        else if (result.dataType == PlcRawType.Byte)
        {
            result = new ByteAddress(result.block, result.byteOffset);
        }
        else if (result.dataType == PlcRawType.Word)
        {
            result = new WordAddress2(result.block, result.byteOffset);
        }
        else if (result.dataType == PlcRawType.DWord)
        {
            result = new DWordTag(result.block, result.byteOffset);
        }
        return result;
    }
}
