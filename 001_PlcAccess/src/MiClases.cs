/*
 * Typed PLC tags here pair a tag descriptor with a name and a cached value. Reads and writes go
 * through a device connection and update the cached Value, while Bind and CreateForDataSource
 * build a copy of the same tag on another connection. DataAlignment.AlignAll lays a list of
 * operands out one after another, rebinding each unplaced descriptor to a computed address and
 * padding between them by the chosen mode. PlcException turns any failure into one exception type
 * carrying a kind, a detail number and an optional descriptor, and round-trips them through
 * serialization. Small value-equal tuples, an enumerator and event args support the rest.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Serialization;
using System.Security.Permissions;
using WelveTia.Advanced;

#region Internal Classes

/// <summary>
/// Double-valued numeric tag; every constructor funnels into the DoubleTag-and-name constructor,
/// with DoubleTag.Create building the descriptor from the byte index and, when given, the
/// connection.
/// </summary>
internal sealed class RealTag : NumericTag<double>
{

    public RealTag(TagName parPLCItemName, int parByteIndex) : this(DoubleTag.Create(parByteIndex), parPLCItemName)
    {

    }

    public RealTag(Address parDeviceConnection, TagName parPLCItemName, int parByteIndex) : this(DoubleTag.Create(parDeviceConnection, parByteIndex), parPLCItemName)
    {

    }

    public RealTag(DoubleTag parReference, TagName parPLCItemName) : base(parReference, parPLCItemName)
    {

    }

    /// <summary>
    /// Returns this tag unchanged when its descriptor's atm() is true; otherwise builds a new
    /// RealTag with the same name on the descriptor that ath() derives for the given connection,
    /// leaving this instance as it was.
    /// </summary>
    public override IPlcOperand Bind(Address parDeviceConnection)
    {
        ArgumentGuard.aei(parDeviceConnection, StringResolver.GetString(1496447577), false);

        if (GetDataType().atm()) return this;
        return new RealTag((DoubleTag)GetDataType().ath(parDeviceConnection), GetName());
    }

    /// <summary>
    /// Rebuilds a RealTag around another descriptor under the same name; the cast throws
    /// InvalidCastException if the descriptor is not a DoubleTag.
    /// </summary>
    protected override Tag CreateFromTag(TagDescriptor parReference)
    {
        return new RealTag((DoubleTag)parReference, GetName());
    }
}

/// <summary>
/// Short counterpart of RealTag, with the same constructor chaining and Bind logic and
/// ShortAddress.afu producing the descriptor.
/// </summary>
internal sealed class ShortTag : NumericTag<short>
{

    public ShortTag(TagName parPLCItemName, int parByteIndex) : this(ShortAddress.afu(parByteIndex), parPLCItemName)
    {

    }

    public ShortTag(Address parDeviceConnection, TagName parPLCItemName, int parByteIndex) : this(ShortAddress.afu(parDeviceConnection, parByteIndex), parPLCItemName)
    {

    }

    public ShortTag(ShortAddress parReference, TagName parPLCItemName) : base(parReference, parPLCItemName)
    {

    }

    public override IPlcOperand Bind(Address parDeviceConnection)
    {
        ArgumentGuard.aei(parDeviceConnection, StringResolver.GetString(1496447577), false);

        if (GetDataType().atm()) return this;
        // The cast assumes ath() on a ShortAddress returns a ShortAddress; any other type throws
        // InvalidCastException.
        return new ShortTag((ShortAddress)GetDataType().ath(parDeviceConnection), GetName());
    }

    protected override Tag CreateFromTag(TagDescriptor parReference)
    {
        return new ShortTag((ShortAddress)parReference, GetName());
    }
}

/// <summary>
/// String descriptor whose default value is the empty string and whose accessor is a TextAccessor.
/// </summary>
internal sealed class StringTag2 : DataType
{
    internal StringTag2(Context parNetReference) : base(parNetReference)
    {

    }

    public override object CreateDefaultValue()
    {
        return string.Empty;
    }

    /// <summary>
    /// Each Create overload asks TagDescriptor.ath for a String descriptor typed as string and
    /// casts the result, so a mismatched return surfaces as InvalidCastException.
    /// </summary>
    public static StringTag2 Create(int parByteIndex)
    {
        return (StringTag2)TagDescriptor.ath(PlcValueType.String, typeof(string), parByteIndex);
    }

    public static StringTag2 Create(Address parDeviceConnection, int parByteIndex)
    {
        return (StringTag2)TagDescriptor.ath(PlcValueType.String, typeof(string), parDeviceConnection, parByteIndex);
    }

    public static StringTag2 Create(Address parDeviceConnection, TagName parPLCItemName, int parByteIndex)
    {
        return (StringTag2)TagDescriptor.ath(PlcValueType.String, typeof(string), parDeviceConnection, parPLCItemName, parByteIndex);
    }

    public override ITypedItem CreateAccessor()
    {
        return new TextAccessor(this);
    }
}

/// <summary>
/// DInt buffer descriptor obtained through TagDescriptor.ath with element type int; its accessor is
/// an IntegerAccessor.
/// </summary>
internal sealed class DoubleIntTag : BufferBase
{
    internal DoubleIntTag(Context parNetReference) : base(parNetReference)
    {
    }

    public override object CreateDefaultValue()
    {
        // The default value is an int array sized by atq(), so its length always matches that
        // count; a count of zero gives an empty array.
        return new int[atq()];
    }

    public static DoubleIntTag Create(int parByteIndex)
    {
        return (DoubleIntTag)TagDescriptor.ath(PlcValueType.DInt, typeof(int), parByteIndex);
    }

    public static DoubleIntTag Create(Address parDeviceConnection, int parByteIndex)
    {
        return (DoubleIntTag)TagDescriptor.ath(PlcValueType.DInt, typeof(int), parDeviceConnection, parByteIndex);
    }

    public static DoubleIntTag Create(Address parDeviceConnection, TagName parPLCItemName, int parByteIndex)
    {
        return (DoubleIntTag)TagDescriptor.ath(PlcValueType.DInt, typeof(int), parDeviceConnection, parPLCItemName, parByteIndex);
    }

    public override ITypedItem CreateAccessor()
    {
        return new IntegerAccessor(this);
    }
}

/// <summary>
/// Unsigned 16-bit PLC variable on a WordAddress; overloads without a value default it to 0 and
/// turn a plain Address into a WordAddress through WordAddress.cgk.
/// </summary>
internal sealed class UShortTag : PlcVariable<ushort>
{

    public UShortTag(Address parDeviceConnection) : this(parDeviceConnection, 0)
    {
    }

    public UShortTag(WordAddress parNetReference) : this(parNetReference, 0)
    {
    }

    public UShortTag(Address parDeviceConnection, ushort parValue) : this(WordAddress.cgk(parDeviceConnection), parValue)
    {
    }

    public UShortTag(WordAddress parNetReference, ushort parValue) : base(parNetReference, parValue)
    {
    }

    public UShortTag(Address parDeviceConnection, TagName parPLCItemName) : this(parDeviceConnection, parPLCItemName, 0)
    {

    }

    public UShortTag(WordAddress parNetReference, TagName parPLCItemName) : this(parNetReference, parPLCItemName, 0)
    {

    }

    public UShortTag(Address parDeviceConnection, TagName parPLCItemName, ushort parValue) : this(WordAddress.cgk(parDeviceConnection), parPLCItemName, parValue)
    {

    }

    public UShortTag(WordAddress parNetReference, TagName parPLCItemName, ushort parValue) : base(parNetReference, parPLCItemName, parValue)
    {

    }

    protected override ushort ReadFromDevice(WelveTia.Advanced.PlcDeviceConnection parDeviceConnection)
    {

        // The word read from the device is cached in Value before being returned, so the property
        // reflects the last device read.
        Value = parDeviceConnection.ReadUInt16((WordAddress)Type);
        return Value;
    }

    protected override IPlcVariable CreateForDataSource(Connection parNetReference)
    {
        // Clones this variable onto another connection, keeping the name and the current cached
        // Value.
        return new UShortTag((Address)parNetReference, Name, Value);
    }

    protected override void WriteToDevice(WelveTia.Advanced.PlcDeviceConnection parDeviceConnection, ushort parValue)
    {
        // The device write comes first; Value is updated only if it returns without throwing, so a
        // failed write leaves the cache at its old value.
        parDeviceConnection.WriteUInt16((WordAddress)Type, parValue);
        Value = parValue;
    }
}

/// <summary>
/// Immutable two-value tuple with value equality: members are compared and hashed with
/// EqualityComparer&lt;T&gt;.Default, so null members are handled and pairs with equal members are
/// equal and hash alike.
/// </summary>
internal sealed class Pair<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerHidden]
    public Pair(T0 parFirst, T1 parSecond)
    {
        first = parFirst;
        second = parSecond;
    }

    public T0 First()
    {
        return first;
    }

    public T1 Second()
    {
        return second;
    }

    [DebuggerHidden]
    public override bool Equals(object parObject)
    {
        var other = parObject as Pair<T0, T1>;
        // A null or non-Pair argument fails the as-cast and yields false; the reference check
        // short-cuts comparing an instance with itself.
        return ReferenceEquals(this, other) || other != null && EqualityComparer<T0>.Default.Equals(first, other.first) && EqualityComparer<T1>.Default.Equals(second, other.second);
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // The first member's hash is multiplied after the seed is added, so member order matters
        // and (a, b) and (b, a) generally hash differently.
        return (-990995738 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        // Null members become null format arguments instead of throwing on ToString.
        var parts = new object[]
        {
            first != null ? first.ToString() : null,
            second != null ? second.ToString() : null
        };
        return string.Format(StringResolver.GetString(1496445720), parts);
    }
}

/// <summary>
/// Three-member form of Pair, with the same equality, hashing and formatting rules extended to the
/// third value.
/// </summary>
internal sealed class Triple<T0, T1, T2>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 second;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T2 third;

    [DebuggerHidden]
    public Triple(T0 parFirst, T1 parSecond, T2 parThird)
    {
        first = parFirst;
        second = parSecond;
        third = parThird;
    }

    public T0 First()
    {
        return first;
    }

    public T1 Second()
    {
        return second;
    }

    public T2 Third()
    {
        return third;
    }

    [DebuggerHidden]
    public override bool Equals(object parObject)
    {
        var other = parObject as Triple<T0, T1, T2>;
        return ReferenceEquals(this, other) || other != null && EqualityComparer<T0>.Default.Equals(first, other.first) && EqualityComparer<T1>.Default.Equals(second, other.second) && EqualityComparer<T2>.Default.Equals(third, other.third);
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // Folds the three member hashes left to right with the same multiplier, so member order
        // affects the result.
        return ((-1963049023 + EqualityComparer<T0>.Default.GetHashCode(first)) * -1521134295 + EqualityComparer<T1>.Default.GetHashCode(second)) * -1521134295 + EqualityComparer<T2>.Default.GetHashCode(third);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        var parts = new object[]
        {
            first != null ? first.ToString() : null,
            second != null ? second.ToString() : null,
            third != null ? third.ToString() : null
        };
        return string.Format(StringResolver.GetString(1496445591), parts);
    }
}

/// <summary>
/// DateTime PLC variable limited to MinTimestamp..MaxTimestamp, which copy DateTimeLongTag's
/// bounds; the constructors, the Value setter and IsValidValue all enforce that range.
/// </summary>
internal sealed class DateTimeTag : PlcVariable<DateTime>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DateTime MaxTimestamp = DateTimeLongTag.MaxDateTime;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DateTime MinTimestamp = DateTimeLongTag.EpochStart;

    public DateTimeTag(Address parDeviceConnection) : this(parDeviceConnection, MinTimestamp)
    {
    }

    public DateTimeTag(DateTimeLongTag parNetReference) : this(parNetReference, MinTimestamp)
    {
    }

    public DateTimeTag(Address parDeviceConnection, DateTime parValue) : this(DateTimeLongTag.Open(parDeviceConnection), parValue)
    {
    }

    public DateTimeTag(DateTimeLongTag parNetReference, DateTime parValue) : base(parNetReference, parValue)
    {
        // The base constructor has already stored the value when this check runs, but an
        // out-of-range value throws here, so no such instance reaches the caller.
        if (parValue < MinTimestamp || parValue > MaxTimestamp)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1496447372));
        }
    }

    public DateTimeTag(Address parDeviceConnection, TagName parPLCItemName) : this(parDeviceConnection, parPLCItemName, MinTimestamp)
    {
    }

    public DateTimeTag(DateTimeLongTag parNetReference, TagName parPLCItemName) : this(parNetReference, parPLCItemName, MinTimestamp)
    {
    }

    public DateTimeTag(Address parDeviceConnection, TagName parPLCItemName, DateTime parValue) : this(DateTimeLongTag.Open(parDeviceConnection), parPLCItemName, parValue)
    {
    }

    public DateTimeTag(DateTimeLongTag parNetReference, TagName parPLCItemName, DateTime parValue) : base(parNetReference, parPLCItemName, parValue)
    {
        if (parValue < MinTimestamp || parValue > MaxTimestamp)
        {
            throw new ArgumentOutOfRangeException(StringResolver.GetString(1496447367));
        }
    }

    public override DateTime Value
    {
        get
        {
            return base.Value;
        }
        set
        {
            ArgumentGuard.aei(value, StringResolver.GetString(1496445213), false);
            // Both ends are inclusive: exactly MinTimestamp or MaxTimestamp is accepted.
            if (value < MinTimestamp || value > MaxTimestamp)
            {
                throw new ArgumentOutOfRangeException(StringResolver.GetString(1496447418));
            }
            base.Value = value;
        }
    }

    /// <summary>
    /// Encodes 12 bytes: year as big-endian 16 bits, then month, day, weekday, hour, minute and
    /// second one byte each, then the fraction of the second as big-endian 32-bit nanoseconds.
    /// </summary>
    public static byte[] ToPlcBytes(DateTime parValue)
    {
        byte[] result = new byte[12];
        Array.Copy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)parValue.Year)), 0, result, 0, 2);
        result[2] = (byte)parValue.Month;
        result[3] = (byte)parValue.Day;
        // DayOfWeek runs from Sunday = 0 to Saturday = 6, so the stored weekday is 1 for Sunday
        // through 7 for Saturday.
        result[4] = (byte)((int)parValue.DayOfWeek + 1);
        result[5] = (byte)parValue.Hour;
        result[6] = (byte)parValue.Minute;
        result[7] = (byte)parValue.Second;
        // Ticks are 100 ns units, so Ticks % 10,000,000 is the tick count within the current
        // second and times 100 gives nanoseconds; a quarter second is 2,500,000 ticks, 250,000,000
        // ns. The largest result, 999,999,900, fits in int.
        Array.Copy(BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)(parValue.TimeOfDay.Ticks % 10000000L * 100L))), 0, result, 8, 4);
        return result;
    }

    /// <summary>
    /// Decodes the layout ToPlcBytes writes; the weekday byte at index 4 is ignored and bytes past
    /// index 11 are never read.
    /// </summary>
    public static DateTime FromPlcBytes(byte[] parBytes)
    {
        // The buffer length is checked against 12 and int.MaxValue before any byte is read.
        ArgumentGuard.aei<int>(parBytes.Length, StringResolver.GetString(1496447405), 12, int.MaxValue);

        ushort year = ByteCodec.ReadUInt16BigEndian(parBytes, 0);
        byte month = parBytes[2];
        byte day = parBytes[3];
        byte hour = parBytes[5];
        byte minute = parBytes[6];
        byte second = parBytes[7];
        uint nanoseconds = ByteCodec.ReadUInt32BigEndian(parBytes, 8);

        // A nanosecond field of a full second or more cannot be a fraction and is rejected as
        // malformed.
        if (nanoseconds > 999999999u)
        {
            throw new FormatException(StringResolver.GetString(1496447394));
        }
        // DateTime cannot hold year, month or day 0, so zeros are raised to 1 and an all-zero
        // buffer decodes to DateTime.MinValue; other out-of-range fields such as month 13 or hour
        // 24 still make the DateTime constructor throw ArgumentOutOfRangeException.
        if (year == 0) year = 1;
        if (month == 0) month = 1;
        if (day == 0) day = 1;

        var result = new DateTime(year, month, day, hour, minute, second);
        // Nanoseconds become ticks by dividing by 100, dropping anything below 100 ns; 123 ns adds
        // 1 tick.
        return result.AddTicks(nanoseconds / 100u);
    }

    public override bool IsValidValue(object parValue)
    {
        // The unboxing cast below relies on the base check having accepted the value; only then is
        // the range tested.
        bool valid = base.IsValidValue(parValue);
        if (valid)
        {
            var dateTime = (DateTime)parValue;
            valid = dateTime >= MinTimestamp && dateTime <= MaxTimestamp;
        }
        return valid;
    }

    protected override DateTime ReadFromDevice(WelveTia.Advanced.PlcDeviceConnection parDeviceConnection)
    {
        // Assigning Value runs the range-checking setter, so a device value outside
        // MinTimestamp..MaxTimestamp throws ArgumentOutOfRangeException here.
        Value = parDeviceConnection.ReadDateTimeLong((DateTimeLongTag)Type);
        return Value;
    }

    protected override IPlcVariable CreateForDataSource(Connection parNetReference)
    {
        return new DateTimeTag((Address)parNetReference, Name, Value);
    }

    protected override void WriteToDevice(WelveTia.Advanced.PlcDeviceConnection parDeviceConnection, DateTime parValue)
    {
        // Written to the device first and cached after, so a failed write leaves Value unchanged.
        parDeviceConnection.WriteDateTimeLong((DateTimeLongTag)Type, parValue);
        Value = parValue;
    }
}

/// <summary>
/// Forward enumerator over the Value of each entry in an EnumFieldList's GetFields2() list; it
/// reads that list on every step, so changes made between steps are seen.
/// </summary>
internal sealed class ItemEnumerator<T> : IEnumerator<T>, IDisposable, IEnumerator where T : new()
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private T current;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EnumFieldList<T> collection;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int index;

    public ItemEnumerator(EnumFieldList<T> parCollection)
    {
        ArgumentGuard.aei(parCollection, StringResolver.GetString(1496436833), false);
        collection = parCollection;
        // -1 means before the first element; Current returns default(T) until MoveNext first
        // succeeds.
        index = -1;
    }

    public T Current
    {
        get
        {
            return current;
        }
    }

    object IEnumerator.Current
    {
        get
        {
            return current;
        }
    }

    public EnumFieldList<T> GetCollection()
    {
        return collection;
    }

    public void Dispose()
    {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    public bool MoveNext()
    {
        // The index keeps growing past the end, so every later call also returns false until
        // Reset.
        index++;
        if (index >= collection.GetFields2().Count) return false;

        current = collection.GetFields2()[index].Value;
        return true;
    }

    public void Reset()
    {
        // Rewinds the position but leaves current holding the last element until the next
        // successful MoveNext.
        index = -1;
    }

    protected void ReleaseResources(bool parDisposing)
    {
    }
}

/// <summary>
/// Serializable PLC error carrying an ErrorKind stored as int, a detail code and an optional tag
/// descriptor; its message is composed from these once, at construction.
/// </summary>
[Serializable]
internal sealed class PlcException : Exception
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int errorCode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int detailCode;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TagDescriptor tagInfo;

    public PlcException()
    {
    }

    public PlcException(ErrorKind parKind) : this(parKind, 0, null)
    {
    }

    public PlcException(ErrorKind parKind, int parDetailCode) : this(parKind, parDetailCode, null)
    {
    }

    /// <summary>
    /// This overload leaves tagInfo null, so neither the message nor the serialized form carries a
    /// descriptor.
    /// </summary>
    public PlcException(ErrorKind parKind, int parDetailCode, Exception parInner) : base(BuildMessage(parKind, parDetailCode, parInner), parInner)
    {
        errorCode = (int)parKind;
        detailCode = parDetailCode;
    }

    public PlcException(ErrorKind parKind, int parDetailCode, Exception parInner, TagDescriptor parTagInfo) : base(BuildMessage(parKind, parDetailCode, parInner, parTagInfo), parInner)
    {
        errorCode = (int)parKind;
        detailCode = parDetailCode;
        tagInfo = parTagInfo;
    }

    /// <summary>
    /// Reads back the keys GetObjectData writes; the descriptor is rebuilt from value type, the
    /// address string passed to Connection.ask and the stored index only when the stored flag is
    /// true, so key names must stay in step with GetObjectData.
    /// </summary>
    protected PlcException(SerializationInfo parInfo, StreamingContext parContext) : base(parInfo, parContext)
    {
        ArgumentGuard.aei(parInfo, StringResolver.GetString(1496446695), false);

        errorCode = parInfo.GetInt32(StringResolver.GetString(1496441351));
        detailCode = parInfo.GetInt32(StringResolver.GetString(1496441402));

        if (parInfo.GetBoolean(StringResolver.GetString(1496441387)))
        {
            var valueType = (PlcValueType)parInfo.GetInt32(StringResolver.GetString(1496441433));
            Connection connection = Connection.ask(parInfo.GetString(StringResolver.GetString(1496441413)));
            int byteIndex = parInfo.GetInt32(StringResolver.GetString(1496441456));
            tagInfo = TagDescriptor.ath(valueType, (Address)connection, byteIndex);
        }
    }

    public ErrorKind GetErrorCode()
    {
        return (ErrorKind)errorCode;
    }

    /// <summary>
    /// Same stored value as GetErrorCode, returned as the raw int.
    /// </summary>
    public int GetErrorNumber()
    {
        return errorCode;
    }

    public int GetDetailCode()
    {
        return detailCode;
    }

    public TagDescriptor GetTagInfo()
    {
        return tagInfo;
    }

    [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
    public override void GetObjectData(SerializationInfo parInfo, StreamingContext parContext)
    {
        ArgumentGuard.aei(parInfo, StringResolver.GetString(1496446695), false);

        base.GetObjectData(parInfo, parContext);
        parInfo.AddValue(StringResolver.GetString(1496441351), errorCode);
        parInfo.AddValue(StringResolver.GetString(1496441402), detailCode);
        // The presence flag is written first so the deserializing constructor knows whether the
        // three descriptor entries follow.
        parInfo.AddValue(StringResolver.GetString(1496441387), tagInfo != null);

        if (tagInfo != null)
        {
            parInfo.AddValue(StringResolver.GetString(1496441433), (int)tagInfo.atw());
            parInfo.AddValue(StringResolver.GetString(1496441413), tagInfo.ath().ToString());
            parInfo.AddValue(StringResolver.GetString(1496441456), tagInfo.atq());
        }
    }

    /// <summary>
    /// Never returns normally: it logs the input, rethrows an existing PlcException as is and wraps
    /// anything else. TimeoutException maps to ErrorKind.Timeout with detail 0; SocketException
    /// keeps ErrorKind.Unknown with its SocketErrorCode as detail; every other exception becomes
    /// Unknown with detail 0.
    /// </summary>
    internal static void ThrowAsPlcException(Exception parException)
    {
        ErrorLogger.bwl<Exception>(parException);

        var plcException = parException as PlcException;
        if (plcException != null) throw plcException;

        ErrorKind kind = ErrorKind.Unknown;
        int detail = 0;

        if (parException is TimeoutException)
        {
            kind = ErrorKind.Timeout;
        }
        else
        {
            var socketException = parException as SocketException;
            if (socketException != null) detail = (int)socketException.SocketErrorCode;
        }

        parException = new PlcException(kind, detail, parException);
        // The wrapper is logged too, so a wrapped failure is logged twice, once as the original
        // and once wrapped.
        ErrorLogger.bwl<Exception>(parException);
        throw parException;
    }

    private static string BuildMessage(ErrorKind parKind, int parDetailCode, Exception parInner)
    {
        return BuildMessage(parKind, parDetailCode, parInner, null);
    }

    /// <summary>
    /// The resolved format receives the status text from StatusTracker.brt, Environment.NewLine and
    /// the inner message; without an inner exception the status text is returned alone.
    /// </summary>
    private static string BuildMessage(ErrorKind parKind, int parDetailCode, Exception parInner, TagDescriptor parTagInfo)
    {
        string message = StatusTracker.brt(parKind, parDetailCode, parTagInfo);
        if (parInner == null) return message;

        return string.Format(StringResolver.GetString(1496441442), message, Environment.NewLine, parInner.Message);
    }
}

/// <summary>
/// Alignment policy for laying out consecutive operands: a mode plus a size in bytes, where size 0
/// turns padding off.
/// </summary>
internal sealed class DataAlignment
{
    private readonly AlignmentMode mode;
    private readonly int size;

    public static readonly DataAlignment Default = new DataAlignment(AlignmentMode.None);

    /// <summary>
    /// None gives size 0 and Word gives 2; any other mode leaves size at its default 0, which also
    /// disables padding in AlignAll.
    /// </summary>
    public DataAlignment(AlignmentMode parMode)
    {
        mode = parMode;
        if (parMode == AlignmentMode.None)
        {
            size = 0;
            return;
        }
        if (parMode == AlignmentMode.Word)
        {
            size = 2;
        }
    }

    public DataAlignment(AlignmentMode parMode, int parSize)
    {
        // Mode and size are taken as given, with the size checked against 0 and 16; the two are
        // not checked against each other.
        ArgumentGuard.aei<int>(parSize, StringResolver.GetString(1496444217), 0, 16);

        mode = parMode;
        size = parSize;
    }

    public AlignmentMode GetAlignmentMode()
    {
        return mode;
    }

    public int GetAlignmentSize()
    {
        return size;
    }

    /// <summary>
    /// Used only for the first placed operand: when the start address's asq() differs from the raw
    /// type TagDescriptor.ath maps the tag's value type to, a new address is built from asm() and
    /// asl() according to that raw type; a match, or an unlisted raw type, returns the start
    /// address unchanged.
    /// </summary>
    private static Connection AdjustFirst(Connection parAddress, TagDescriptor parTag)
    {
        PlcRawType rawType = TagDescriptor.ath(parTag.atw());
        if (parAddress.asq() != rawType)
        {
            if (rawType == default(PlcRawType)) return new rl(parAddress.asm(), parAddress.asl(), 0);
            if (rawType == PlcRawType.Byte) return new le(parAddress.asm(), parAddress.asl());
            if (rawType == PlcRawType.Word) return new cx(parAddress.asm(), parAddress.asl());
            if (rawType == PlcRawType.DWord) return new iq(parAddress.asm(), parAddress.asl());
        }
        return parAddress;
    }

    /// <summary>
    /// Moves past a previous operand: Object tags take ass(), others ask(rawType); a DateTime
    /// landing on an odd asl() is bumped by one more so it starts on an even value.
    /// </summary>
    private static Connection AdjustNext(Connection parAddress, TagDescriptor parTag)
    {
        if (parTag.atw() == PlcValueType.Object) return parAddress.ass();

        PlcRawType rawType = TagDescriptor.ath(parTag.atw());
        parAddress = parAddress.ask(rawType);
        if (parTag.atw() == PlcValueType.DateTime && parAddress.asl() % 2 != 0)
        {
            parAddress = parAddress.ask(0, 1);
        }
        return parAddress;
    }

    /// <summary>
    /// Returns one address per operand, in operand order. Operands whose descriptor reports atm()
    /// keep their own address and do not advance the running position. Every other operand is
    /// placed from the running address, the first by AdjustFirst alone and later ones by AdjustNext
    /// plus padding; its descriptor is then rebound there, and ati() of the rebound descriptor
    /// becomes the next running address.
    /// </summary>
    public Connection[] AlignAll(Connection parStart, IPlcOperand[] parOperands)
    {
        ArgumentGuard.aei(parStart, StringResolver.GetString(1496444204), false);
        ArgumentGuard.aei(parOperands, StringResolver.GetString(1496444255), true);

        Connection current = parStart;
        var result = new Connection[parOperands.Length];
        TagDescriptor previous = null;
        int placed = 0;

        for (int i = 0; i < parOperands.Length; i++)
        {
            TagDescriptor tag = parOperands[i].GetDataType();
            if (tag.atm())
            {
                result[i] = tag.ath();
            }
            else
            {
                // placed counts only placed operands, so the first of them gets AdjustFirst even
                // if atm() operands came before it.
                if (placed++ == 0)
                {
                    current = AdjustFirst(current, tag);
                }
                else
                {
                    current = AdjustNext(current, tag);
                    // Size 0 skips padding entirely, which also keeps AlignToSize from taking a
                    // remainder by zero.
                    if (GetAlignmentSize() != 0)
                    {
                        if (GetAlignmentMode() == AlignmentMode.Word)
                        {
                            current = AlignBits(current, tag, previous);
                        }
                        else
                        {
                            current = AlignToSize(current);
                        }
                    }
                }
                result[i] = current;
                tag = tag.ath((Address)current);
                current = tag.ati();
                // previous tracks the last placed operand only, since AlignBits pads according to
                // it.
                previous = tag;
            }
        }
        return result;
    }

    private Connection AlignToSize(Connection parAddress)
    {
        // Pads by the gap up to the next boundary; with size 4 and
        // offset 5 the result is 8.
        int rest = parAddress.asl() % GetAlignmentSize();
        if (rest != 0)
        {
            parAddress = parAddress.ask(0, GetAlignmentSize() - rest);
        }
        return parAddress;
    }

    /// <summary>
    /// Pads in bits for Word mode. With size 2, bitSize is 16; for asl() 3 and ask() -1, bitOffset
    /// is (24 + 0) % 16 = 8 and alignedOffset rounds up to 16, so an 8-bit gap is added. A negative
    /// ask() counts as 0.
    /// </summary>
    private Connection AlignBits(Connection parAddress, TagDescriptor parTag, TagDescriptor parPrevious)
    {
        int bitSize = GetAlignmentSize() * 8;
        int bitOffset = (parAddress.asl() * 8 + Math.Max(0, parAddress.ask())) % bitSize;
        int alignedOffset = (bitOffset + (bitSize - 1)) / bitSize * bitSize;

        // The gap is applied when the current tag reports atn(), when the address's raw type is at
        // least as wide as the alignment size, or when the previous tag reported atn(); with
        // bitOffset 0 the gap is 0 and nothing moves.
        if (bitOffset != 0 && parTag.atn())
        {
            parAddress = parAddress.ask(0, 0, alignedOffset - bitOffset);
        }
        else
        {
            int byteCount = RawTypeConverter.GetByteCount(parAddress.asq());
            if (bitOffset != 0 && byteCount >= GetAlignmentSize())
            {
                parAddress = parAddress.ask(0, 0, alignedOffset - bitOffset);
            }
            else if (parPrevious != null && parPrevious.atn())
            {
                parAddress = parAddress.ask(0, 0, alignedOffset - bitOffset);
            }
        }

        // After a DateTime, the address moves on by 8 minus the byte count of the current
        // address's raw type.
        if (parPrevious != null && parPrevious.atw() == PlcValueType.DateTime)
        {
            int previousSize = RawTypeConverter.GetByteCount(parAddress.asq());
            parAddress = parAddress.ask(0, 8 - previousSize);
        }

        // For two strings in a row, the second is moved from an odd asl() to the next even one.
        if (parPrevious != null && parPrevious.atw() == PlcValueType.String && parTag.atw() == PlcValueType.String && parAddress.asl() % 2 != 0)
        {
            parAddress = parAddress.ask(0, 1);
        }
        return parAddress;
    }
}

/// <summary>
/// Event data holding a Subject, which handlers can replace through SetSubject.
/// </summary>
[System.Reflection.Preserve]
internal sealed class SubjectEventArgs : EventArgs
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Subject subject;

    public SubjectEventArgs(Subject parSubject)
    {
        SetSubject(parSubject);
    }

    public Subject GetSubject()
    {
        return subject;
    }

    public void SetSubject(Subject parSubject)
    {
        subject = parSubject;
    }
}

/// <summary>
/// Array of uint on a WordBuffer; elements are exposed as ArrayElement items, and reads and writes
/// go through the device connection's uint array calls.
/// </summary>
internal sealed class UIntArrayTag : ArrayTag2<uint, ArrayElement>
{
    public UIntArrayTag(WordBuffer parNetReference) : base(parNetReference, Array.Empty<uint>())
    {
    }

    public UIntArrayTag(Address parDeviceConnection, int parCount) : this(WordBuffer.FromWord(parDeviceConnection, parCount))
    {
    }

    public UIntArrayTag(Address parDeviceConnection, params uint[] parValues) : this(WordBuffer.FromWord(parDeviceConnection, parValues.Length), parValues)
    {
    }

    public UIntArrayTag(WordBuffer parNetReference, params uint[] parValues) : base(parNetReference, parValues)
    {
    }

    public UIntArrayTag(Address parDeviceConnection, TagName parPLCItemName, int parCount) : base(WordBuffer.FromWord(parDeviceConnection, parCount), parPLCItemName, Array.Empty<uint>())
    {
    }

    public UIntArrayTag(Address parDeviceConnection, TagName parPLCItemName, params uint[] parValues) : base(WordBuffer.FromWord(parDeviceConnection, parValues.Length), parPLCItemName, parValues)
    {
    }

    public UIntArrayTag(WordBuffer parNetReference, TagName parPLCItemName, params uint[] parValues) : base(parNetReference, parPLCItemName, parValues)
    {
    }

    protected override ArrayElement CreateElement(int parIndex)
    {
        // Each element gets the descriptor Type.ath(index), a name built from the array's Name and
        // the index, and the current value at that index.
        var elementType = (ElementType)Type.ath(parIndex);
        string elementName = string.Format(StringResolver.GetString(1496447531), Name, parIndex);
        return new ArrayElement(elementType, (TagName)elementName, this[parIndex]);
    }

    protected override uint[] ReadFromDevice(WelveTia.Advanced.PlcDeviceConnection parDeviceConnection)
    {
        uint[] values = parDeviceConnection.ReadUInt32((WordBuffer)Type);
        uint[] target = Value;
        // Copies into the existing Value array instead of replacing it: with 5 device values and 3
        // local slots only the first 3 are kept, and with 2 device values the third slot keeps its
        // old value.
        Array.Copy(values, target, Math.Min(values.Length, target.Length));
        return Value;
    }

    protected override IPlcVariable CreateForDataSource(Connection parNetReference)
    {
        return new UIntArrayTag((Address)parNetReference, Name, anw());
    }

    protected override void WriteToDevice(WelveTia.Advanced.PlcDeviceConnection parDeviceConnection, uint[] parValues)
    {
        // The whole parValues array goes to the device, but only as many entries as Value holds
        // are copied back into the cache.
        parDeviceConnection.WriteUInt32((WordBuffer)Type, parValues);
        uint[] target = Value;
        Array.Copy(parValues, target, Math.Min(parValues.Length, target.Length));
    }
}
#endregion
