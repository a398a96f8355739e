/*
 * Typed PLC tag wrappers pair a data-type descriptor with a cache name and, for scalars, a stored
 * value; each one can be retargeted to a new address or sliced, and subclasses rewrap the
 * resulting descriptor in their own type. Singleton descriptor types are created once under a lock
 * through the shared Address2 factory. The array tags read from and write to a
 * PlcDeviceConnection, then mirror the transferred values into their cached arrays. Around these
 * sit helpers for ordinal string tests, chunked padding, hashing, BCD conversion, an address-spec
 * printer, a keyed item collection, and a 32-byte framed payload trailer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using Welrator.Advanced;

internal sealed class DateTimeTag : ValueTag<DateTime>
{
	public DateTimeTag(CacheKey name) : this(name, DateTimeValue2.Epoch)
	{
	}

	public DateTimeTag(CacheKey name, DateTime value) : this(DateTimeValue2.GetInstance(), name, value)
	{
	}

	public DateTimeTag(Address address, CacheKey name) : this(DateTimeValue2.Create(address), name, DateTimeValue2.Epoch)
	{
	}

	public DateTimeTag(Address address, CacheKey name, DateTime value) : this(DateTimeValue2.Create(address), name, value)
	{
	}

	public DateTimeTag(DateTimeValue2 type, CacheKey name) : this(type, name, DateTimeValue2.Epoch)
	{
	}

	/// <summary>
	/// Every other constructor chains here, so the inclusive range Epoch..MaxDate is enforced for
	/// every DateTimeTag, defaults included.
	/// </summary>
	public DateTimeTag(DateTimeValue2 type, CacheKey name, DateTime value) : base(type, name, value)
	{
		if (value < DateTimeValue2.Epoch || value > DateTimeValue2.MaxDate)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955384779));
		}
	}

	public override BoundNode Retarget(Address address)
	{
		Guard.NotNull(address, ResourceStrings2.GetString(-1955383936), false);
		// A fixed descriptor cannot move, so the same instance is returned; otherwise the
		// descriptor is rebound to the address, and the name and stored value carry over.
		if (Tag().IsFixed())
		{
			return this;
		}
		return new DateTimeTag((DateTimeValue2)Tag().Rebind(address), TagName(), GetStoredValue());
	}

	/// <summary>
	/// Called by TagBase.Slice so that a slice of a DateTimeTag is again a DateTimeTag with the
	/// same name and value.
	/// </summary>
	protected override TagBase Wrap(Address2 tag)
	{
		return new DateTimeTag((DateTimeValue2)tag, TagName(), GetStoredValue());
	}
}

internal sealed class TimeSpanTag : ValueTag<TimeSpan>
{
	public TimeSpanTag(CacheKey name) : this(name, TimeSpanValue.Zero)
	{
	}

	public TimeSpanTag(CacheKey name, TimeSpan value) : this(TimeSpanValue.GetInstance(), name, value)
	{
	}

	public TimeSpanTag(Address address, CacheKey name) : this(TimeSpanValue.Create(address), name, TimeSpanValue.Zero)
	{
	}

	public TimeSpanTag(Address address, CacheKey name, TimeSpan value) : this(TimeSpanValue.Create(address), name, value)
	{
	}

	public TimeSpanTag(TimeSpanValue type, CacheKey name) : this(type, name, TimeSpanValue.Zero)
	{
	}

	/// <summary>
	/// Negative durations and durations above MaxDuration are rejected; the defaults of the chained
	/// constructors use Zero, which passes.
	/// </summary>
	public TimeSpanTag(TimeSpanValue type, CacheKey name, TimeSpan value) : base(type, name, value)
	{
		if (value < TimeSpanValue.Zero || value > TimeSpanValue.MaxDuration)
		{
			throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955387353));
		}
	}

	public override BoundNode Retarget(Address address)
	{
		Guard.NotNull(address, ResourceStrings2.GetString(-1955383936), false);
		if (Tag().IsFixed())
		{
			return this;
		}
		return new TimeSpanTag((TimeSpanValue)Tag().Rebind(address), TagName(), GetStoredValue());
	}

	protected override TagBase Wrap(Address2 tag)
	{
		return new TimeSpanTag((TimeSpanValue)tag, TagName(), GetStoredValue());
	}
}

/// <summary>
/// Holds the parts of a PLC address; ToString renders them together with the element count and a
/// derived byte size.
/// </summary>
internal sealed class AddressSpec
{
	public int Area;

	public int Mode;

	public int Index;

	public int Count;

	public int Offset;

	public int BitIndex;

	public int Subindex;

	public int Repeat;

	public int Group;

	public int Alignment;

	public byte[] RawBytes;

	public int Reserved;

	internal int Size;

	private string unitText;

	private int unitSize;

	/// <summary>
	/// Maps Mode to a unit label and a unit size in bytes: 2 and 3 give size 2, 4 to 6 give 4, 7
	/// and 8 give 2, and 1, 9, 0 and any other value give 1. Both fields are set as side effects.
	/// </summary>
	private string ResolveUnit()
	{
		string unit = ResourceStrings2.GetString(-1955384073);
		switch (Mode)
		{
		case 1:
			unit = ResourceStrings2.GetString(-1955384073);
			unitSize = 1;
			break;
		case 2:
		case 3:
			unit = ResourceStrings2.GetString(-1955384081);
			unitSize = 2;
			break;
		case 4:
		case 5:
		case 6:
			unit = ResourceStrings2.GetString(-1955390444);
			unitSize = 4;
			break;
		case 7:
			unit = ResourceStrings2.GetString(-1955384166);
			unitSize = 2;
			break;
		case 8:
			unit = ResourceStrings2.GetString(-1955383463);
			unitSize = 2;
			break;
		case 9:
			unit = ResourceStrings2.GetString(-1955384073);
			unitSize = 1;
			break;
		default:
			unit = ResourceStrings2.GetString(-1955384073);
			unitSize = 1;
			break;
		}
		unitText = unit;
		return unitText;
	}

	public override string ToString()
	{
		string text;
		// Area 68 prints Index; every other area prints Area as a character. In both branches Mode
		// 0 appends the bit index.
		if (Area == 68)
		{
			text = string.Format(ResourceStrings2.GetString(-1955390449), Index);
			if (Mode == 0)
			{
				text = text + ResourceStrings2.GetString(-1955384065) + BitIndex.ToString();
			}
		}
		else
		{
			text = string.Format(ResourceStrings2.GetString(-1955386394), (char)Area);
			if (Mode == 0)
			{
				text = text + ResourceStrings2.GetString(-1955388502) + BitIndex.ToString();
			}
			text += ResourceStrings2.GetString(-1955387368);
		}
		// This must run before unitText and unitSize are read below, because they hold whatever
		// the last call computed for Mode.
		ResolveUnit();
		text += unitText;
		text += Offset.ToString();
		text += ResourceStrings2.GetString(-1955388625);
		text += Count.ToString();
		// The trailing number is Count times the unit size: with Mode 4 and Count 3 it prints 12.
		return text + ResourceStrings2.GetString(-1955390340) + (Count * unitSize).ToString();
	}
}

internal static class StringExtensions
{
	public static bool ContainsOrdinal(this string value, string part)
	{
		Guard.NotNull(value, ResourceStrings2.GetString(-1955386004), false);
		return value.IndexOf(part, StringComparison.Ordinal) != -1;
	}

	/// <summary>
	/// Linear scan that stops at the first exact ordinal match; a null item matches a null entry
	/// because string.Equals treats two nulls as equal.
	/// </summary>
	public static bool ContainsOrdinal(this IEnumerable<string> values, string item)
	{
		Guard.NotNull(values, ResourceStrings2.GetString(-1955386004), false);
		foreach (string text in values)
		{
			if (string.Equals(text, item, StringComparison.Ordinal))
			{
				return true;
			}
		}
		return false;
	}

	public static bool ContainsIgnoreCase(this string value, string part)
	{
		Guard.NotNull(value, ResourceStrings2.GetString(-1955386004), false);
		return value.IndexOf(part, StringComparison.OrdinalIgnoreCase) != -1;
	}

	public static bool ContainsIgnoreCase(this IEnumerable<string> values, string item)
	{
		Guard.NotNull(values, ResourceStrings2.GetString(-1955386004), false);
		foreach (string text in values)
		{
			if (string.Equals(text, item, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}
		return false;
	}

	[DebuggerStepThrough]
	public static bool EqualsOrdinal(this string value, string other)
	{
		return string.Equals(value, other, StringComparison.Ordinal);
	}

	[DebuggerStepThrough]
	public static bool EqualsIgnoreCase(this string value, string other)
	{
		return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
	}

	[DebuggerStepThrough]
	public static string FormatInvariant(this string format, object[] args)
	{
		return string.Format(CultureInfo.InvariantCulture, format, args);
	}

	[DebuggerStepThrough]
	public static bool IsNullOrEmpty(this string value)
	{
		return string.IsNullOrEmpty(value);
	}

	/// <summary>
	/// Delegates to Wrap(4), which groups the text into space-separated four-character chunks
	/// rather than prefixing it.
	/// </summary>
	public static string Indent(this string value)
	{
		return value.Wrap(4);
	}

	public static string Wrap(this string value, int width)
	{
		return value.WrapWithPadding(width, ' ');
	}

	/// <summary>
	/// Splits value into chunks of width counted from the right end, so only the leftmost chunk can
	/// be short, and that chunk is left-padded with padding.
	/// </summary>
	public static string WrapWithPadding(this string value, int width, char padding)
	{
		Guard.NotNull(value, ResourceStrings2.GetString(-1955382219), false);
		Guard.InRange(width, ResourceStrings2.GetString(-1955393633), 0, int.MaxValue);
		// The number of chunks is the length divided by width, rounded up; for "abcdefghij" with
		// width 4 this gives 3.
		int chunks = (int)Math.Ceiling((double)value.Length / (double)width);
		StringBuilder stringBuilder = new StringBuilder(chunks * (width + 1));
		int start = 0;
		for (int remaining = chunks; remaining > 0; remaining--)
		{
			// Each chunk ends remaining chunks before the end of the string: with length 10 and
			// width 4 the ends are 2, 6 and 10, producing "  ab cdef ghij".
			int end = value.Length - remaining * width + width;
			if (stringBuilder.Length != 0)
			{
				stringBuilder.Append(' ');
			}
			string part = value.Substring(start, end - start);
			stringBuilder.Append(part.PadLeft(width, padding));
			start = end;
		}
		return stringBuilder.ToString();
	}

	/// <summary>
	/// Encoding.Default depends on the platform, so the same text can yield different bytes, and
	/// therefore different hashes, on different systems.
	/// </summary>
	public static byte[] ToBytes(this string value)
	{
		return value.ToBytesWithEncoding(Encoding.Default);
	}

	public static byte[] ToBytesWithEncoding(this string value, Encoding encoding)
	{
		Guard.NotNull(value, ResourceStrings2.GetString(-1955382219), false);
		Guard.NotNull(encoding, ResourceStrings2.GetString(-1955393653), false);
		return encoding.GetBytes(value);
	}

	public static string Md5Hash(this string value)
	{
		return value.Md5HashWithEncoding(Encoding.Default);
	}

	/// <summary>
	/// Hashes the encoded bytes, formats each hash byte with the shared format string and invariant
	/// culture, and joins the pieces in byte order; the SHA-1 and SHA-256 variants below follow the
	/// same steps.
	/// </summary>
	public static string Md5HashWithEncoding(this string value, Encoding encoding)
	{
		Guard.NotNull(value, ResourceStrings2.GetString(-1955382219), false);
		Guard.NotNull(encoding, ResourceStrings2.GetString(-1955393653), false);
		byte[] array = null;
		using (MD5 mD = MD5.Create())
		{
			array = mD.ComputeHash(value.ToBytesWithEncoding(encoding));
		}
		CultureInfo invariantCulture = CultureInfo.InvariantCulture;
		string[] parts = new string[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			parts[i] = array[i].ToString(ResourceStrings2.GetString(-1955393544), invariantCulture);
		}
		return string.Concat(parts);
	}

	public static string Sha1Hash(this string value)
	{
		return value.Sha1HashWithEncoding(Encoding.Default);
	}

	public static string Sha1HashWithEncoding(this string value, Encoding encoding)
	{
		Guard.NotNull(value, ResourceStrings2.GetString(-1955382219), false);
		Guard.NotNull(encoding, ResourceStrings2.GetString(-1955393653), false);
		byte[] array = null;
		using (SHA1 sHA = SHA1.Create())
		{
			array = sHA.ComputeHash(value.ToBytesWithEncoding(encoding));
		}
		CultureInfo invariantCulture = CultureInfo.InvariantCulture;
		string[] parts = new string[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			parts[i] = array[i].ToString(ResourceStrings2.GetString(-1955393544), invariantCulture);
		}
		return string.Concat(parts);
	}

	public static string Sha256Hash(this string value)
	{
		return value.Sha256HashWithEncoding(Encoding.Default);
	}

	public static string Sha256HashWithEncoding(this string value, Encoding encoding)
	{
		Guard.NotNull(value, ResourceStrings2.GetString(-1955382219), false);
		Guard.NotNull(encoding, ResourceStrings2.GetString(-1955393653), false);
		byte[] array = null;
		using (SHA256 sHA = SHA256.Create())
		{
			array = sHA.ComputeHash(value.ToBytesWithEncoding(encoding));
		}
		CultureInfo invariantCulture = CultureInfo.InvariantCulture;
		string[] parts = new string[array.Length];
		for (int i = 0; i < array.Length; i++)
		{
			parts[i] = array[i].ToString(ResourceStrings2.GetString(-1955393544), invariantCulture);
		}
		return string.Concat(parts);
	}

	[DebuggerStepThrough]
	public static string TrimOrEmpty(this string value)
	{
		if (value == null)
		{
			return string.Empty;
		}
		return value.Trim();
	}

	[DebuggerStepThrough]
	public static string TrimToNull(this string value)
	{
		if (value == null || value.Length == 0)
		{
			return null;
		}
		value = value.Trim();
		if (value.Length == 0)
		{
			return null;
		}
		return value;
	}
}

internal sealed class StringTag : ValueTag<string>
{
	public StringTag(CacheKey name, int length) : this(name, string.Empty, length)
	{
	}

	public StringTag(CacheKey name, string value) : this(name, value ?? string.Empty, (value ?? string.Empty).Length)
	{
	}

	/// <summary>
	/// A null value is treated as empty, and Text2.Fit(value, length) is what the created
	/// StringDomain receives.
	/// </summary>
	public StringTag(CacheKey name, string value, int length) : this(StringDomain.Create(Text2.Fit(value, length)), name, value ?? string.Empty)
	{
	}

	public StringTag(Address address, CacheKey name, int length) : this(address, name, string.Empty, length)
	{
	}

	public StringTag(Address address, CacheKey name, string value) : this(address, name, value, (value ?? string.Empty).Length)
	{
	}

	public StringTag(Address address, CacheKey name, string value, int length) : this(StringDomain.Create(address, Text2.Fit(value, length)), name, value ?? string.Empty)
	{
	}

	public StringTag(StringDomain type, CacheKey name) : this(type, name, string.Empty)
	{
	}

	public StringTag(StringDomain type, CacheKey name, string value) : base(type, name, value ?? string.Empty)
	{
	}

	public int Length()
	{
		return Tag().GetLength();
	}

	/// <summary>
	/// The new tag is built with the current stored value, and that value is then assigned again
	/// through SetStoredValue before the tag is returned.
	/// </summary>
	public override BoundNode Retarget(Address address)
	{
		Guard.NotNull(address, ResourceStrings2.GetString(-1955383936), false);
		if (Tag().IsFixed())
		{
			return this;
		}
		StringTag stringTag = new StringTag((StringDomain)Tag().Rebind(address), TagName(), GetStoredValue());
		stringTag.SetStoredValue(GetStoredValue());
		return stringTag;
	}

	public override string ToString()
	{
		// A null value prints as a placeholder; any other value is wrapped in the same delimiter
		// string on both sides.
		string text = GetStoredValue();
		if (text == null)
		{
			text = ResourceStrings2.GetString(-1955383854);
		}
		else
		{
			text = ResourceStrings2.GetString(-1955388791) + text + ResourceStrings2.GetString(-1955388791);
		}
		// When the descriptor's own name equals the tag name, only the type name is shown;
		// otherwise the descriptor's full text is used.
		if (Tag().Name == TagName())
		{
			return string.Format(ResourceStrings2.GetString(-1955384001), Tag().GetTypeName(), TagName(), text);
		}
		return string.Format(ResourceStrings2.GetString(-1955384027), Tag().ToString(), TagName(), text);
	}

	protected override TagBase Wrap(Address2 tag)
	{
		return new StringTag((StringDomain)tag, TagName(), GetStoredValue());
	}
}

/// <summary>
/// Walks the Value of each entry in the source's enum field collection in order; index starts at -1
/// so the first MoveNext lands on entry 0.
/// </summary>
internal sealed class CollectionEnumerator<T0> : IEnumerator<T0>, IDisposable, IEnumerator where T0 : new()
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private T0 current;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private EnumValues<T0> source;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int index;

	public T0 Current
	{
		get
		{
			return this.current;
		}
	}

	object IEnumerator.Current
	{
		get
		{
			return this.current;
		}
	}

	public CollectionEnumerator(EnumValues<T0> source)
	{
		Guard.NotNull(source, ResourceStrings2.GetString(-1955390204), false);
		this.source = source;
		this.index = -1;
	}

	public EnumValues<T0> Source()
	{
		return this.source;
	}

	public void Dispose()
	{
		this.Dispose2(true);
		GC.SuppressFinalize(this);
	}

	public bool MoveNext()
	{
		// The index is advanced before the bounds check and keeps growing on later calls past the
		// end; Current keeps the last value that was read.
		int next = this.index + 1;
		this.index = next;
		if (next >= this.source.GetEnumFields().Count)
		{
			return false;
		}
		this.current = ((Collection<Entry<T0>>)this.source.GetEnumFields())[this.index].Value;
		return true;
	}

	public void Reset()
	{
		this.index = -1;
	}

	protected void Dispose2(bool disposing)
	{
	}
}

internal static class BcdConverter
{
	public static byte ToBcd(short value)
	{
		return BcdConverter.ToBcd((int)value);
	}

	/// <summary>
	/// Packs the tens digit into the high nibble and the units digit into the low nibble: 42 gives
	/// 0x42. A two-digit result needs value in the range 0..99.
	/// </summary>
	public static byte ToBcd(int value)
	{
		int tens = value / 10;
		int units = value % 10;
		return (byte)(tens << 4 | units);
	}

	public static short FromBcd(byte value)
	{
		return (short)BcdConverter.FromBcdByte(value);
	}

	/// <summary>
	/// Inverse of ToBcd: 0x42 gives 4*10 + 2 = 42.
	/// </summary>
	public static int FromBcdByte(byte value)
	{
		int tens = (int)((value & 240) >> 4);
		int units = (int)(value & 15);
		return tens * 10 + units;
	}
}

internal sealed class DoubleTag2 : ColumnBase<double>
{
	public DoubleTag2(CacheKey name, int count) : this(DoubleDomain.Create(count), name)
	{
	}

	public DoubleTag2(Address address, CacheKey name, int count) : this(DoubleDomain.Create(address, count), name)
	{
	}

	public DoubleTag2(DoubleDomain type, CacheKey name) : base(type, name)
	{
	}

	/// <summary>
	/// Only the descriptor is rebound; this column tag has no stored value to carry over.
	/// </summary>
	public override BoundNode Retarget(Address address)
	{
		Guard.NotNull(address, ResourceStrings2.GetString(-1955383936), false);
		if (Tag().IsFixed())
		{
			return this;
		}
		return new DoubleTag2((DoubleDomain)Tag().Rebind(address), TagName());
	}

	protected override TagBase Wrap(Address2 tag)
	{
		return new DoubleTag2((DoubleDomain)tag, TagName());
	}
}

internal sealed class TimeOfDayTag : DeviceSessionBase
{
	private static TimeOfDayTag instance;

	/// <summary>
	/// The valid time-of-day span runs from midnight to 23:59:59.999.
	/// </summary>
	public static readonly TimeSpan MaxValue = new TimeSpan(0, 23, 59, 59, 999);

	public static readonly TimeSpan MinValue = new TimeSpan(0, 0, 0, 0, 0);

	private static object sync = new object();

	internal TimeOfDayTag(ExpressionHost host) : base(host)
	{
	}

	/// <summary>
	/// Lazily creates the shared descriptor under a lock so concurrent first callers all receive
	/// the same instance.
	/// </summary>
	public static TimeOfDayTag Instance()
	{
		lock (TimeOfDayTag.sync)
		{
			if (TimeOfDayTag.instance == null)
			{
				TimeOfDayTag.instance = (TimeOfDayTag)Address2.Create(DataType.TimeOfDay, typeof(TimeSpan));
			}
		}
		return TimeOfDayTag.instance;
	}

	[SpecialName]
	public override object DefaultValue()
	{
		return TimeOfDayTag.MinValue;
	}

	public static TimeOfDayTag Create(Address address)
	{
		return (TimeOfDayTag)Address2.Create(DataType.TimeOfDay, typeof(TimeSpan), address);
	}

	public static TimeOfDayTag Create(Address address, CacheKey name)
	{
		return (TimeOfDayTag)Address2.Create(DataType.TimeOfDay, typeof(TimeSpan), address, name);
	}

	public override IDescriptor GetSessionInfo()
	{
		return new PlcTimeOfDayItem(this);
	}
}

internal static class ExceptionExtensions
{
	/// <summary>
	/// An OutOfMemoryException ends the process through FailFast; for every other exception the
	/// method returns true.
	/// </summary>
	public static bool IsNotFatal(this Exception exception)
	{
		if (exception is OutOfMemoryException)
		{
			Environment.FailFast(exception.Message, exception);
		}
		return true;
	}
}

/// <summary>
/// Items are keyed by their Name; the shared Empty instance refuses all inserts.
/// </summary>
internal sealed class NamedItemCollection : KeyedCollection<CacheKey, Address2>
{
	public NamedItemCollection()
	{
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public static NamedItemCollection Empty = new NamedItemCollection();

	public bool TryGetItem(Address address, out Address2 item)
	{
		item = null;
		// An address that is not itself a CacheKey cannot match, so item stays null and the method
		// returns false.
		CacheKey key = (object)address as CacheKey;
		if (key != null && base.Contains(key))
		{
			item = base[key];
		}
		// The warning is logged on every call, whether or not an item was found.
		Log.WriteWarningFormat(ResourceStrings2.GetString(-1955389052), new object[]
		{
			address,
			item
		});
		return item != null;
	}

	protected override void InsertItem(int index, Address2 item)
	{
		// Empty is shared by all callers, so adding to it would change every place that uses it.
		if (this == NamedItemCollection.Empty)
		{
			throw new InvalidOperationException(ResourceStrings2.GetString(-1955388965));
		}
		base.InsertItem(index, item);
	}

	protected override CacheKey GetKeyForItem(Address2 item)
	{
		Guard.NotNull(item, ResourceStrings2.GetString(-1955383911), false);
		return item.Name;
	}
}

internal sealed partial class EnumMaskTag : LicenseExceptionFactory
{
	private sealed partial class MaskHolder
	{
		public IPredicate candidate;
	}

	private readonly int[] values;

	public EnumMaskTag(params int[] values) : this(null, values)
	{
	}

	public EnumMaskTag(LicenseSource source, params int[] values) : base(source)
	{
		this.values = values;
	}

	/// <summary>
	/// Returns Match only when at least one configured value satisfies holder.Matches for the given
	/// predicate; an empty value list is None.
	/// </summary>
	public override Decision GetState(IPredicate predicate)
	{
		EnumMaskTag.MaskHolder holder = new EnumMaskTag.MaskHolder();
		holder.candidate = predicate;
		if (this.values.Length == 0 || !Enumerable.Any<int>(this.values, new Func<int, bool>(holder.Matches)))
		{
			return Decision.None;
		}
		return Decision.Match;
	}
}

internal sealed class ShortArrayTag : ArrayTagBase<short, ValueDescriptor>
{
	public ShortArrayTag(ShortDomain type) : base(type, Array.Empty<short>())
	{
	}

	public ShortArrayTag(Address address, int count) : this(ShortDomain.Create(address, count))
	{
	}

	public ShortArrayTag(Address address, params short[] values) : this(ShortDomain.Create(address, values.Length), values)
	{
	}

	public ShortArrayTag(ShortDomain type, params short[] values) : base(type, values)
	{
	}

	public ShortArrayTag(Address address, CacheKey name, int count) : base(ShortDomain.Create(address, count), name, Array.Empty<short>())
	{
	}

	public ShortArrayTag(Address address, CacheKey name, params short[] values) : base(ShortDomain.Create(address, values.Length), name, values)
	{
	}

	public ShortArrayTag(ShortDomain type, CacheKey name, params short[] values) : base(type, name, values)
	{
	}

	/// <summary>
	/// Each element descriptor is named from the array's Name and the element index and carries the
	/// current cached element value.
	/// </summary>
	protected override ValueDescriptor DescribeElement(int index)
	{
		ShortValue element = (ShortValue)Type.GetElement(index);
		string name = string.Format(ResourceStrings2.GetString(-1955383918), Name, index);
		return new ValueDescriptor(element, (CacheKey)name, this[index]);
	}

	/// <summary>
	/// The device values are copied into the existing cached array, up to the shorter of the two
	/// lengths, and that cached array is returned.
	/// </summary>
	protected override short[] Read(PlcDeviceConnection connection)
	{
		short[] array = connection.ReadInt16((ShortDomain)Type);
		short[] array2 = GetValue();
		Array.Copy(array, array2, Math.Min(array.Length, array2.Length));
		return GetValue();
	}

	/// <summary>
	/// The clone is built from GetValueCopy and keeps the same Name at the new address.
	/// </summary>
	protected override NativeValueBase Clone(AccessContext context)
	{
		return new ShortArrayTag((Address)context, Name, GetValueCopy());
	}

	/// <summary>
	/// The device write happens first, so if it throws the cached array keeps its old contents.
	/// </summary>
	protected override void Write(PlcDeviceConnection connection, short[] values)
	{
		connection.WriteInt16((ShortDomain)Type, values);
		short[] array = GetValue();
		Array.Copy(values, array, Math.Min(values.Length, array.Length));
	}
}

internal sealed class UShortTag : PlcTypedValue<ushort>
{
	public UShortTag(Address address) : this(address, (ushort)0)
	{
	}

	public UShortTag(WordTag type) : this(type, (ushort)0)
	{
	}

	public UShortTag(Address address, ushort value) : this(WordTag.Create(address), value)
	{
	}

	public UShortTag(WordTag type, ushort value) : base(type, value)
	{
	}

	public UShortTag(Address address, CacheKey name) : this(address, name, (ushort)0)
	{
	}

	public UShortTag(WordTag type, CacheKey name) : this(type, name, (ushort)0)
	{
	}

	public UShortTag(Address address, CacheKey name, ushort value) : this(WordTag.Create(address), name, value)
	{
	}

	public UShortTag(WordTag type, CacheKey name, ushort value) : base(type, name, value)
	{
	}

	/// <summary>
	/// The value read from the device becomes the stored value before it is returned.
	/// </summary>
	protected override ushort Read(PlcDeviceConnection connection)
	{
		SetValue(connection.ReadUInt16((WordTag)Type));
		return GetValue();
	}

	protected override NativeValueBase Clone(AccessContext context)
	{
		return new UShortTag((Address)context, Name, GetValue());
	}

	/// <summary>
	/// The stored value changes only after the device write returns.
	/// </summary>
	protected override void Write(PlcDeviceConnection connection, ushort value)
	{
		connection.WriteUInt16((WordTag)Type, value);
		SetValue(value);
	}
}

internal sealed class ConfigConstants
{
	public ConfigConstants()
	{
	}

	public static readonly int Version = 1;
}

internal sealed class IntTag : ColumnBase<int>
{
	public IntTag(CacheKey name, int count) : this(Int32Tag.Create(count), name)
	{
	}

	public IntTag(Address address, CacheKey name, int count) : this(Int32Tag.Create(address, count), name)
	{
	}

	public IntTag(Int32Tag type, CacheKey name) : base(type, name)
	{
	}

	public override BoundNode Retarget(Address address)
	{
		Guard.NotNull(address, ResourceStrings2.GetString(-1955383936), false);
		if (Tag().IsFixed())
		{
			return this;
		}
		return new IntTag((Int32Tag)Tag().Rebind(address), TagName());
	}

	protected override TagBase Wrap(Address2 tag)
	{
		return new IntTag((Int32Tag)tag, TagName());
	}
}

internal sealed class UIntArrayTag : ArrayTagBase<uint, DWordValueDescriptor>
{
	public UIntArrayTag(UIntDomain type) : base(type, Array.Empty<uint>())
	{
	}

	public UIntArrayTag(Address address, int count) : this(UIntDomain.Create(address, count))
	{
	}

	public UIntArrayTag(Address address, params uint[] values) : this(UIntDomain.Create(address, values.Length), values)
	{
	}

	public UIntArrayTag(UIntDomain type, params uint[] values) : base(type, values)
	{
	}

	public UIntArrayTag(Address address, CacheKey name, int count) : base(UIntDomain.Create(address, count), name, Array.Empty<uint>())
	{
	}

	public UIntArrayTag(Address address, CacheKey name, params uint[] values) : base(UIntDomain.Create(address, values.Length), name, values)
	{
	}

	public UIntArrayTag(UIntDomain type, CacheKey name, params uint[] values) : base(type, name, values)
	{
	}

	protected override DWordValueDescriptor DescribeElement(int index)
	{
		DWordVariable element = (DWordVariable)Type.GetElement(index);
		string name = string.Format(ResourceStrings2.GetString(-1955383918), Name, index);
		return new DWordValueDescriptor(element, (CacheKey)name, this[index]);
	}

	protected override uint[] Read(PlcDeviceConnection connection)
	{
		uint[] array = connection.ReadUInt32((UIntDomain)Type);
		uint[] array2 = GetValue();
		Array.Copy(array, array2, Math.Min(array.Length, array2.Length));
		return GetValue();
	}

	protected override NativeValueBase Clone(AccessContext context)
	{
		return new UIntArrayTag((Address)context, Name, GetValueCopy());
	}

	protected override void Write(PlcDeviceConnection connection, uint[] values)
	{
		connection.WriteUInt32((UIntDomain)Type, values);
		uint[] array = GetValue();
		Array.Copy(values, array, Math.Min(values.Length, array.Length));
	}
}

internal abstract class TagBase : BoundNode, IBindable<BoundNode>, IIndexable
{
	private CacheKey tagName;

	private Address2 tag;

	/// <summary>
	/// Subclasses rebind to a new address; Wrap rewraps a sliced descriptor in the subclass type
	/// with the same tag name.
	/// </summary>
	public abstract BoundNode Retarget(Address address);

	protected abstract TagBase Wrap(Address2 tag);

	/// <summary>
	/// Both arguments are checked for null, and a descriptor whose size is zero is rejected with an
	/// ArgumentException.
	/// </summary>
	protected TagBase(Address2 tag, CacheKey tagName)
	{
		Guard.NotNull(tag, ResourceStrings2.GetString(-1955384530), false);
		Guard.NotNull(tagName, ResourceStrings2.GetString(-1955382039), false);
		if (tag.GetSize() == 0)
		{
			throw new ArgumentException(ResourceStrings.GetString09());
		}
		this.tag = tag;
		this.tagName = tagName;
	}

	[SpecialName]
	public CacheKey TagName()
	{
		return this.tagName;
	}

	[SpecialName]
	public Address2 Tag()
	{
		return this.tag;
	}

	/// <summary>
	/// The shorter overloads default subindex and bit to 0 and all end in the three-argument form,
	/// which slices the descriptor and passes the result to Wrap.
	/// </summary>
	public BoundNode Slice(int index)
	{
		return this.Slice(index, 0);
	}

	IIndexable IIndexable.Slice(int index)
	{
		return this.Slice(index);
	}

	public BoundNode Slice(int index, int subindex)
	{
		return this.Slice(index, subindex, 0);
	}

	IIndexable IIndexable.Slice(int index, int subindex)
	{
		return this.Slice(index, subindex);
	}

	public BoundNode Slice(int index, int subindex, int bit)
	{
		return this.Wrap(this.tag.Slice(index, subindex, bit));
	}

	IIndexable IIndexable.Slice(int index, int subindex, int bit)
	{
		return this.Slice(index, subindex, bit);
	}

	/// <summary>
	/// Checks context for null before slicing.
	/// </summary>
	public BoundNode Slice(AccessContext context)
	{
		Guard.NotNull(context, ResourceStrings2.GetString(-1955383588), false);
		return this.Wrap(this.tag.Slice(context));
	}

	IIndexable IIndexable.Slice(AccessContext context)
	{
		return this.Slice(context);
	}

	public override string ToString()
	{
		// Matches StringTag.ToString: the type name is shown when the names agree, otherwise the
		// descriptor's full text.
		if (Tag().Name == TagName())
		{
			return string.Format(ResourceStrings2.GetString(-1955384200), Tag().GetTypeName(), TagName());
		}
		return string.Format(ResourceStrings2.GetString(-1955384216), Tag().ToString(), TagName());
	}
}

internal sealed class LongTag : DeviceSessionBase
{
	private static LongTag instance;

	internal LongTag(ExpressionHost host) : base(host)
	{
	}

	private static object sync = new object();

	public static LongTag Instance()
	{
		lock (LongTag.sync)
		{
			if (LongTag.instance == null)
			{
				LongTag.instance = (LongTag)Address2.Create(DataType.LInt, typeof(long));
			}
		}
		return LongTag.instance;
	}

	[SpecialName]
	public override object DefaultValue()
	{
		return 0L;
	}

	public static LongTag Create(Address address)
	{
		return (LongTag)Address2.Create(DataType.LInt, typeof(long), address);
	}

	public static LongTag Create(Address address, CacheKey name)
	{
		return (LongTag)Address2.Create(DataType.LInt, typeof(long), address, name);
	}

	public override IDescriptor GetSessionInfo()
	{
		return new Int64Variable(this);
	}
}

internal sealed class ULongArrayTag : AbstractVariable
{
	internal ULongArrayTag(ExpressionHost host) : base(host)
	{
	}

	[SpecialName]
	public override object DefaultValue()
	{
		// The default is a zero-filled array sized to the descriptor's length.
		return new ulong[this.GetLength()];
	}

	public static ULongArrayTag Create(int count)
	{
		return (ULongArrayTag)Address2.Create(DataType.LWord, typeof(ulong), count);
	}

	public static ULongArrayTag Create(Address address, int count)
	{
		return (ULongArrayTag)Address2.Create(DataType.LWord, typeof(ulong), address, count);
	}

	public static ULongArrayTag Create(Address address, CacheKey name, int count)
	{
		return (ULongArrayTag)Address2.Create(DataType.LWord, typeof(ulong), address, name, count);
	}

	public override IDescriptor CreateCodec()
	{
		return new ULongArrayCodec(this);
	}
}

internal sealed class FramedPayload
{
	private readonly byte[] data;

	private readonly short code;

	private readonly DeviceKind.Platform platform;

	public FramedPayload(byte[] data, short code, DeviceKind.Platform platform)
	{
		this.data = data;
		this.code = code;
		this.platform = platform;
	}

	public byte[] Payload()
	{
		return this.data;
	}

	public short Code()
	{
		return this.code;
	}

	public DeviceKind.Platform Platform()
	{
		return this.platform;
	}

	/// <summary>
	/// The last 32 bytes of frame are the trailer and everything before them is the body, so frame
	/// must hold at least 32 bytes.
	/// </summary>
	public static FramedPayload Parse(byte[] frame)
	{
		int length = frame.Length - 32;
		byte[] body = new byte[length];
		byte[] trailer = new byte[32];
		Array.Copy(frame, body, length);
		Array.Copy(frame, length, trailer, 0, 32);
		// Bytes 0-1 of the trailer are the big-endian platform code and bytes 2-3 are the code;
		// trailer bytes 4 to 31 are not read here.
		short platformCode = (short)((int)trailer[0] << 8 | (int)trailer[1]);
		short codeValue = (short)((int)trailer[2] << 8 | (int)trailer[3]);
		// A platform code that is not defined in DeviceKind.Platform raises NotSupportedException.
		if (!Enum.IsDefined(typeof(DeviceKind.Platform), platformCode))
		{
			throw new NotSupportedException(string.Format(ResourceStrings2.GetString(-1955392815), platformCode));
		}
		return new FramedPayload(body, codeValue, (DeviceKind.Platform)platformCode);
	}

	/// <summary>
	/// Inverse of Parse: appends a 32-byte trailer whose first four bytes are the big-endian
	/// platform code and code; platform 0x0102 gives trailer bytes 1 and 2.
	/// </summary>
	public byte[] Frame()
	{
		byte[] body = this.Payload();
		short codeValue = this.Code();
		short platformCode = (short)this.Platform();
		byte[] trailer = new byte[32];
		trailer[0] = (byte)(platformCode >> 8);
		trailer[1] = (byte)platformCode;
		trailer[2] = (byte)(codeValue >> 8);
		trailer[3] = (byte)codeValue;
		for (int i = 4; i < trailer.Length; i++)
		{
			// Trailer bytes 4 to 31 are body bytes taken cyclically from position i modulo the
			// body length and XORed with 85.
			trailer[i] = (byte)(body[i % body.Length] ^ 85);
		}
		byte[] result = new byte[body.Length + trailer.Length];
		Array.Copy(body, result, body.Length);
		Array.Copy(trailer, 0, result, body.Length, trailer.Length);
		return result;
	}
}
