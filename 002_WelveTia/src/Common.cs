/*
 * Collects helpers used by the PLC value classes: assembly metadata accessors, an immutable
 * two-value pair with value equality, small array helpers, and typed values for DateTime and
 * S5Time items. DateTimeValue and S5TimeValue keep their Value inside fixed bounds, checking them
 * in the constructors, the Value setter and IsValid. Both route device access through
 * PlcDeviceConnection and assign Value after each read or write, so the same checks apply there.
 * Each also has static codecs between .NET values and raw PLC form: an 8-byte BCD layout for date
 * and time, and a 16-bit word of time base plus three BCD digits for S5Time. S5TimeValue also
 * tracks which time base its current value falls in.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Welrator.Advanced;

internal sealed partial class AssemblyInfoProvider
{
    /// <summary>
    /// The three build delegates may stay null; the matching getters then return null instead of
    /// invoking them.
    /// </summary>
    private Func<DateTime> _buildDateDelegate;

    private Func<string> _buildNameDelegate;

    private Func<int> _buildNumberDelegate;

    private readonly Assembly _assembly;

    private readonly FileInfo _fileInfo;

    public Assembly GetAssembly()
    {
        return _assembly;
    }

    public DateTime? GetTimestamp()
    {
        return _buildDateDelegate?.Invoke();
    }

    public string GetText()
    {
        return _buildNameDelegate?.Invoke();
    }

    public int? GetNumber()
    {
        return _buildNumberDelegate?.Invoke();
    }

    public FileInfo GetFile()
    {
        return _fileInfo;
    }

    /// <summary>
    /// False for both a null and an empty revision text.
    /// </summary>
    public bool HasSourceRevision()
    {
        return !string.IsNullOrEmpty(GetSourceRevision());
    }

    /// <summary>
    /// Finds the first ordinal occurrence of a resource separator in the version text and returns
    /// everything from one character past where it starts; returns null when the version text is
    /// null or has no separator.
    /// </summary>
    public string GetSourceRevision()
    {
        string version = GetMajorMinorBuildRevision();
        int num = version?.IndexOf(ResourceStrings2.GetString(-1955392748), StringComparison.Ordinal) ?? (-1);
        if (num != -1)
        {
            return version.Substring(num + 1);
        }
        return null;
    }
}

/// <summary>
/// Immutable pair compared by value, so two instances holding equal components behave as the same
/// dictionary key.
/// </summary>
internal sealed class Pair2<T0, T1>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T0 _first;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly T1 _second;

    [DebuggerHidden]
    public Pair2(T0 first, T1 second)
    {
        _first = first;
        _second = second;
    }

    public T0 First()
    {
        return _first;
    }

    public T1 Second()
    {
        return _second;
    }

    [DebuggerHidden]
    public override bool Equals(object obj)
    {
        Pair2<T0, T1> other = obj as Pair2<T0, T1>;
        // Reference equality short-circuits; otherwise a non-null pair of the same closed type
        // matches when both components are equal under their default comparers, so a null
        // component equals a null component.
        return (object)this == (object)other || (other != null && EqualityComparer<T0>.Default.Equals(_first, other._first) && EqualityComparer<T1>.Default.Equals(_second, other._second));
    }

    [DebuggerHidden]
    public override int GetHashCode()
    {
        // Uses the same default comparers as Equals, so equal pairs get equal hashes; a null
        // component contributes 0 through EqualityComparer.Default.
        return ((-1257416395 + EqualityComparer<T0>.Default.GetHashCode(_first)) * (-1521134295)) + EqualityComparer<T1>.Default.GetHashCode(_second);
    }

    [DebuggerHidden]
    public override string ToString()
    {
        string format = ResourceStrings2.GetString(-1955381535);
        object[] obj = new object[2];
        T0 first = _first;
        // A null component is passed as a null argument, which string.Format renders as empty
        // text.
        obj[0] = first != null ? first.ToString() : null;
        T1 second = _second;
        obj[1] = second != null ? second.ToString() : null;
        return string.Format((IFormatProvider)null, format, obj);
    }
}

[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
internal static class ArrayUtilities
{
    /// <summary>
    /// Throws when either array is null, even if both are. The same reference counts as equal
    /// without a scan; otherwise the lengths and then the bytes are compared in order, stopping at
    /// the first difference.
    /// </summary>
    internal static bool BytesEqual(byte[] left, byte[] right)
    {
        if (left == null || right == null)
        {
            throw new ArgumentNullException();
        }
        if (left == right)
        {
            return true;
        }
        if (left.Length != right.Length)
        {
            return false;
        }
        for (int i = 0; i < left.Length; i++)
        {
            if (left[i] != right[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Throws on a null list; an empty list yields default(T), so for reference types an empty list
    /// and a list starting with null both give null.
    /// </summary>
    internal static T FirstOrDefault<T>(List<T> values)
    {
        if (values == null)
        {
            throw new ArgumentNullException();
        }
        if (values.Count > 0)
        {
            return values[0];
        }
        return default(T);
    }
}

/// <summary>
/// DateTime item whose Value stays within MinDate and MaxDate taken from DateTimeValue2; Address
/// overloads convert through DateTimeValue2.Create, and constructors without a default value use
/// MinDate.
/// </summary>
internal sealed class DateTimeValue : PlcTypedValue<DateTime>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DateTime MaxDate = DateTimeValue2.MaxDate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DateTime MinDate = DateTimeValue2.Epoch;

    public DateTimeValue(Address type)
        : this(type, MinDate)
    {
    }

    public DateTimeValue(DateTimeValue2 type)
        : this(type, MinDate)
    {
    }

    public DateTimeValue(Address type, DateTime defaultValue)
        : this(DateTimeValue2.Create(type), defaultValue)
    {
    }

    public DateTimeValue(DateTimeValue2 type, DateTime defaultValue)
        : base((Address2)type, defaultValue)
    {
        // The bounds are inclusive; the same check guards the Value setter and IsValid.
        if (defaultValue < MinDate || defaultValue > MaxDate)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955384598));
        }
    }

    public DateTimeValue(Address type, CacheKey name)
        : this(type, name, MinDate)
    {
    }

    public DateTimeValue(DateTimeValue2 type, CacheKey name)
        : this(type, name, MinDate)
    {
    }

    public DateTimeValue(Address type, CacheKey name, DateTime defaultValue)
        : this(DateTimeValue2.Create(type), name, defaultValue)
    {
    }

    public DateTimeValue(DateTimeValue2 type, CacheKey name, DateTime defaultValue)
        : base((Address2)type, name, defaultValue)
    {
        if (defaultValue < MinDate || defaultValue > MaxDate)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955384609));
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
            Guard.EnsureRequiredProperty((object)value, ResourceStrings2.GetString(-1955382219), false);
            if (value < MinDate || value > MaxDate)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955384624));
            }

            base.Value = value;
        }
    }

    /// <summary>
    /// Produces the 8-byte layout: bytes 0 to 5 hold the BCD year, month, day, hour, minute and
    /// second, byte 6 holds the hundreds and tens digits of the milliseconds, and byte 7 holds the
    /// units digit above a weekday nibble.
    /// </summary>
    public static byte[] EncodeDateTime(DateTime value)
    {
        byte[] array = new byte[8];
        // Only two year digits are kept: 1995 stores 95 and 2023 stores 23.
        if (value.Year < 2000)
        {
            array[0] = BcdConverter.ToBcd(value.Year - 1900);
        }
        else
        {
            array[0] = BcdConverter.ToBcd(value.Year - 2000);
        }
        array[1] = BcdConverter.ToBcd(value.Month);
        array[2] = BcdConverter.ToBcd(value.Day);
        array[3] = BcdConverter.ToBcd(value.Hour);
        array[4] = BcdConverter.ToBcd(value.Minute);
        array[5] = BcdConverter.ToBcd(value.Second);
        int millisecond = value.Millisecond;
        // For 678 ms: hundreds 6 gives 0x60, tens (678 - 600) / 10 = 7 makes byte 6 0x67, and
        // units 8 puts 0x80 in byte 7.
        int hundreds = millisecond / 100;
        array[6] = (byte)(hundreds << 4);
        array[6] |= (byte)((millisecond - (hundreds * 100)) / 10);
        array[7] = (byte)((millisecond % 10) << 4);
        // DayOfWeek counts Sunday as 0, so the stored weekday runs from 1 for Sunday to 7 for
        // Saturday; a Thursday (4) turns 0x80 into 0x85.
        array[7] |= (byte)((byte)(int)value.DayOfWeek + 1);
        return array;
    }

    /// <summary>
    /// Requires at least 8 bytes; extra bytes are ignored, and the weekday nibble in byte 7 is not
    /// read.
    /// </summary>
    public static DateTime DecodeDateTime(byte[] dateTime)
    {
        Guard.EnsureRange<int>((System.IComparable<int>)dateTime.Length, ResourceStrings2.GetString(-1955384635), 8, int.MaxValue);
        int num = BcdConverter.FromBcdByte(dateTime[0]);
        // Two-digit years 90 to 99 map to 1990 to 1999, and 0 to 89 map to 2000 to 2089, so 0x23
        // decodes to 2023.
        num = ((num >= 90) ? (num + 1900) : (num + 2000));
        int num2 = BcdConverter.FromBcdByte(dateTime[1]);
        int num3 = BcdConverter.FromBcdByte(dateTime[2]);
        int num4 = BcdConverter.FromBcdByte(dateTime[3]);
        int num5 = BcdConverter.FromBcdByte(dateTime[4]);
        int num6 = BcdConverter.FromBcdByte(dateTime[5]);
        // Milliseconds are rebuilt from three nibbles: 0x67 followed by 0x85 gives 600 + 70 + 8 =
        // 678.
        int num7 = ((dateTime[6] & 0xF0) >> 4) * 100;
        int num8 = (dateTime[6] & 0xF) * 10;
        int num9 = (dateTime[7] & 0xF0) >> 4;
        int num10 = num7 + num8 + num9;
        if (num == 0)
        {
            num = 1;
        }

        // A zero month or day would make the DateTime constructor throw, so each is raised to 1;
        // other out-of-range fields still throw there.
        if (num2 == 0)
        {
            num2 = 1;
        }

        if (num3 == 0)
        {
            num3 = 1;
        }

        return new DateTime(num, num2, num3, num4, num5, num6, num10);
    }

    /// <summary>
    /// Adds the inclusive date bounds to the base check; the cast runs only after the base check
    /// has passed.
    /// </summary>
    public override bool IsValid(object obj)
    {
        bool result = base.IsValid(obj);
        if (result)
        {
            DateTime dateTime = (DateTime)obj;
            result = dateTime >= MinDate && dateTime <= MaxDate;
        }

        return result;
    }

    /// <summary>
    /// Assigns through the Value setter, so a device date outside the bounds throws here.
    /// </summary>
    protected override DateTime ReadFromDevice(PlcDeviceConnection plcDeviceConnection)
    {
        Value = plcDeviceConnection.ReadDateTime((DateTimeValue2)(object)Type);
        return Value;
    }

    /// <summary>
    /// The copy keeps Name and the current Value but takes its address from the given context.
    /// </summary>
    protected override NativeValueBase CreateCopy(AccessContext context)
    {
        return new DateTimeValue((Address)context, Name, Value);
    }

    /// <summary>
    /// Value is updated only after WriteDateTime returns, so a failed write leaves it unchanged.
    /// </summary>
    protected override void WriteToDevice(PlcDeviceConnection plcDeviceConnection, DateTime value)
    {
        plcDeviceConnection.WriteDateTime((DateTimeValue2)(object)Type, value);
        Value = value;
    }
}

/// <summary>
/// S5Time item bounded by zero and TimeSpanValue.MaxDuration; SetTimeBase recomputes timeBase
/// whenever a value is accepted.
/// </summary>
internal sealed class S5TimeValue : PlcTypedValue<TimeSpan>
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly TimeSpan MaxDuration = TimeSpanValue.MaxDuration;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly TimeSpan MinDuration = TimeSpanValue.Zero;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TimeBase? timeBase;

    public S5TimeValue(Address type)
        : this(type, MinDuration)
    {
    }

    public S5TimeValue(TimeSpanValue type)
        : this(type, MinDuration)
    {
    }

    public S5TimeValue(Address type, TimeSpan defaultValue)
        : this(TimeSpanValue.Create(type), defaultValue)
    {
    }

    public S5TimeValue(TimeSpanValue type, TimeSpan defaultValue)
        : base((Address2)type, defaultValue)
    {
        if (defaultValue < MinDuration || defaultValue > MaxDuration)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955387181));
        }

        SetTimeBase(defaultValue);
    }

    public S5TimeValue(Address type, CacheKey name)
        : this(type, name, MinDuration)
    {
    }

    public S5TimeValue(TimeSpanValue type, CacheKey name)
        : this(type, name, MinDuration)
    {
    }

    public S5TimeValue(Address type, CacheKey name, TimeSpan defaultValue)
        : this(TimeSpanValue.Create(type), name, defaultValue)
    {
    }

    public S5TimeValue(TimeSpanValue type, CacheKey name, TimeSpan defaultValue)
        : base((Address2)type, name, defaultValue)
    {
        if (defaultValue < MinDuration || defaultValue > MaxDuration)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955387196));
        }

        SetTimeBase(defaultValue);
    }

    /// <summary>
    /// Throws InvalidOperationException when timeBase is null, which SetTimeBase leaves for a value
    /// in none of the four ranges.
    /// </summary>
    public TimeBase GetTimeBase()
    {
        return timeBase.Value;
    }

    public override TimeSpan Value
    {
        get
        {
            return base.Value;
        }
        set
        {
            Guard.EnsureRequiredProperty((object)value, ResourceStrings2.GetString(-1955382219), false);
            if (value < MinDuration || value > MaxDuration)
            {
                throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955387335));
            }

            base.Value = value;
            SetTimeBase(value);
        }
    }

    public override bool IsValid(object obj)
    {
        bool result = base.IsValid(obj);
        if (result)
        {
            TimeSpan timeSpan = (TimeSpan)obj;
            result = timeSpan >= MinDuration && timeSpan <= MaxDuration;
        }

        return result;
    }

    /// <summary>
    /// The low 12 bits hold three BCD digits and bits 12 and 13 select the time base, with bits 14
    /// and 15 masked away. For 0x2127 the digits give 127 and the base field is 2. The count is
    /// then scaled by 10, 100, 1000 or 10000 ms, and a base field matching none of the four
    /// TimeBase members yields TimeSpan.Zero.
    /// </summary>
    internal static TimeSpan DecodeS5Time(ushort us5TimeValue)
    {
        uint num = us5TimeValue & 0xFFFu;
        uint num2 = num & 0xFu & 0xFu;
        num2 += (((num & 0xF0u) >> 4) & 0xFu) * 10u;
        num2 += (((num & 0xF00u) >> 8) & 0xFu) * 100u;
        TimeBase timeBase = (TimeBase)(((us5TimeValue & 0xF000) >> 12) & 3);
        if (timeBase == TimeBase.Base01)
        {
            return TimeSpan.FromMilliseconds(num2 * 10u);
        }

        if (timeBase == TimeBase.Base10)
        {
            return TimeSpan.FromMilliseconds(num2 * 100u);
        }

        if (timeBase == TimeBase.Base100)
        {
            return TimeSpan.FromMilliseconds(num2 * 1000u);
        }

        if (timeBase == TimeBase.Base1000)
        {
            return TimeSpan.FromMilliseconds(num2 * 10000u);
        }

        return TimeSpan.Zero;
    }

    /// <summary>
    /// Tries the ranges from Fine to Slow and uses the first one that holds the value. The count is
    /// the truncated quotient, raised by one when the remainder is more than half a unit, and
    /// exactly half is not rounded up. If 1236 ms lies in the Fine range, it gives 123 with
    /// remainder 6, so the count is 124.
    /// </summary>
    internal static ushort EncodeS5Time(TimeSpan value)
    {
        TimeBase? timeBase = default(TimeBase?);
        ushort num = 0;
        RangeCheck<TimeSpan> range = TimeSpanRanges.GetFine();
        if (range.IsBetween(value))
        {
            timeBase = TimeBase.Base01;
            num = (ushort)(value.TotalMilliseconds / 10.0);
            if (value.TotalMilliseconds % 10.0 > 5.0)
            {
                num++;
            }
        }
        else
        {
            range = TimeSpanRanges.GetFast();
            if (range.IsBetween(value))
            {
                timeBase = TimeBase.Base10;
                num = (ushort)(value.TotalMilliseconds / 100.0);
                if (value.TotalMilliseconds % 100.0 > 50.0)
                {
                    num++;
                }
            }
            else
            {
                range = TimeSpanRanges.GetMedium();
                if (range.IsBetween(value))
                {
                    timeBase = TimeBase.Base100;
                    num = (ushort)(value.TotalMilliseconds / 1000.0);
                    if (value.TotalMilliseconds % 1000.0 > 500.0)
                    {
                        num++;
                    }
                }
                else
                {
                    range = TimeSpanRanges.GetSlow();
                    if (range.IsBetween(value))
                    {
                        timeBase = TimeBase.Base1000;
                        num = (ushort)(value.TotalMilliseconds / 10000.0);
                        if (value.TotalMilliseconds % 10000.0 > 5000.0)
                        {
                            num++;
                        }
                    }
                }
            }
        }

        // Values outside all four ranges cannot be encoded.
        if (!timeBase.HasValue)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955387342));
        }

        // Packs the count as three BCD digits, so 124 becomes 0x0124; the time base value, limited
        // to four bits, then goes into bits 12 to 15.
        ushort num2 = 0;
        int digit = num / 100;
        num2 = (ushort)(digit << 8);
        num -= (ushort)(digit * 100);
        digit = num / 10;
        num2 |= (ushort)(digit << 4);
        num -= (ushort)(digit * 10);
        num2 |= num;
        return (ushort)((((ushort)timeBase.Value & 0xF) << 12) | num2);
    }

    /// <summary>
    /// Going through the setter also refreshes timeBase for the value read.
    /// </summary>
    protected override TimeSpan ReadFromDevice(PlcDeviceConnection plcDeviceConnection)
    {
        Value = plcDeviceConnection.ReadS5Time((TimeSpanValue)(object)Type);
        return Value;
    }

    protected override NativeValueBase CreateCopy(AccessContext context)
    {
        return new S5TimeValue((Address)context, Name, Value);
    }

    /// <summary>
    /// Value and timeBase change only after WriteS5Time returns.
    /// </summary>
    protected override void WriteToDevice(PlcDeviceConnection plcDeviceConnection, TimeSpan value)
    {
        plcDeviceConnection.WriteS5Time((TimeSpanValue)(object)Type, value);
        Value = value;
    }

    /// <summary>
    /// Follows the same range order as EncodeS5Time. A value below the Fine minimum is also given
    /// Base01, and a value above every range clears timeBase.
    /// </summary>
    private void SetTimeBase(TimeSpan value)
    {
        if (value < TimeSpanRanges.GetFine().Min)
        {
            timeBase = TimeBase.Base01;
            return;
        }

        if (TimeSpanRanges.GetFine().IsBetween(value))
        {
            timeBase = TimeBase.Base01;
            return;
        }

        if (TimeSpanRanges.GetFast().IsBetween(value))
        {
            timeBase = TimeBase.Base10;
            return;
        }

        if (TimeSpanRanges.GetMedium().IsBetween(value))
        {
            timeBase = TimeBase.Base100;
            return;
        }

        if (TimeSpanRanges.GetSlow().IsBetween(value))
        {
            timeBase = TimeBase.Base1000;
            return;
        }

        timeBase = default(TimeBase?);
    }
}
