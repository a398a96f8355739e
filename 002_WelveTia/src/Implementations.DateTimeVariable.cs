/*
 * DateTimeVariable, moved out of Implementations.cs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Welrator.Advanced;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Diagnostics;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.IO;
using System.Net;

/// <summary>
/// Date and time long (日付と時刻) 型のデータアイテム
/// </summary>
internal sealed class DateTimeVariable : TypedVariable2<System.DateTime>
{
    /// <summary>
    /// Date and time long (日付と時刻) を初期値 <see cref="MinDate"/> で初期化する
    /// </summary>
    /// <param name="parent">親ノード</param>
    public DateTimeVariable(PlcValue2 parent) : this(parent, MinDate)
    {
    }

    /// <summary>
    /// Date and time long (日付と時刻) を初期値 <see cref="MinDate"/> で初期化する
    /// </summary>
    /// <param name="type"><see cref="DateTimeVariable"/> の型</param>
    public DateTimeVariable(DateTimeLongValue type) : this(type, MinDate)
    {
    }

    /// <summary>
    /// Date and time long (日付と時刻) を初期化する
    /// </summary>
    /// <param name="parent">親ノード</param>
    /// <param name="initialValue">初期値</param>
    public DateTimeVariable(PlcValue2 parent, DateTime initialValue) : this(DateTimeLongValue.Create49(parent), initialValue)
    {
    }

    /// <summary>
    /// Date and time long (日付と時刻) を初期化する
    /// </summary>
    /// <param name="type"><see cref="DateTimeVariable"/> の型</param>
    /// <param name="initialValue">初期値</param>
    public DateTimeVariable(DateTimeLongValue type, DateTime initialValue) : base(type, initialValue)
    {
        // The check runs after the base constructor has already taken initialValue, so an
        // out-of-range value throws only after the base has run. Both ends are inclusive, so
        // MinDate itself is accepted.
        if (initialValue < MinDate || initialValue > MaxDate)
            throw new ArgumentOutOfRangeException(StringTable.Get(1156722292));
    }

    /// <summary>
    /// Date and time long (日付と時刻) を初期化する
    /// </summary>
    /// <param name="parent">親ノード</param>
    /// <param name="name">名前</param>
    public DateTimeVariable(PlcValue2 parent, TrimmedName name) : this(parent, name, MinDate)
    {
    }

    /// <summary>
    /// Date and time long (日付と時刻) を初期化する
    /// </summary>
    /// <param name="type"><see cref="DateTimeVariable"/> の型</param>
    /// <param name="name">名前</param>
    public DateTimeVariable(DateTimeLongValue type, TrimmedName name) : this(type, name, MinDate)
    {
    }

    /// <summary>
    /// Date and time long (日付と時刻) を初期化する
    /// </summary>
    /// <param name="parent">親ノード</param>
    /// <param name="name">名前</param>
    /// <param name="initialValue">初期値</param>
    public DateTimeVariable(PlcValue2 parent, TrimmedName name, DateTime initialValue) : this(DateTimeLongValue.Create49(parent), name, initialValue)
    {
    }

    /// <summary>
    /// Date and time long (日付と時刻) を初期化する
    /// </summary>
    /// <param name="type"><see cref="DateTimeVariable"/> の型</param>
    /// <param name="name">名前</param>
    /// <param name="initialValue">初期値</param>
    public DateTimeVariable(DateTimeLongValue type, TrimmedName name, DateTime initialValue) : base(type, name, initialValue)
    {
        // Same inclusive check as in the constructor without a name.
        if (initialValue < MinDate || initialValue > MaxDate)
            throw new ArgumentOutOfRangeException(StringTable.Get(1156722273));
    }

    /// <summary>
    /// These bounds are shared by every range check in this class and taken from DateTimeLongValue
    /// when the type is initialized; MinDate is also the default initial value for constructors
    /// without one.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly System.DateTime MaxDate = DateTimeLongValue.maxDateTime;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly System.DateTime MinDate = DateTimeLongValue.unixEpoch;

    [SpecialName]
    public override System.DateTime GetInitialValue()
    {
        // Returns the base value unchanged.
        return base.GetInitialValue();
    }

    [SpecialName]
    public override void StoreValue(System.DateTime value)
    {
        ArgumentGuard.ValidateNotNull(value, StringTable.Get(1156718909), false);

        // Every stored value passes this inclusive check before reaching the base, including
        // values read from the device.
        if (value < MinDate || value > MaxDate)
            throw new ArgumentOutOfRangeException(StringTable.Get(1156722286));

        base.StoreValue(value);
    }

    public static byte[] EncodeBytes(DateTime date)
    {
        // The 12 bytes are laid out as: 0–1 year, 2 month, 3 day, 4 weekday, 5 hour, 6 minute, 7
        // second, and 8–11 nanoseconds within the second.
        byte[] ret = new byte[12];

        // HostToNetworkOrder followed by GetBytes puts the high byte first on any host; for
        // example, 2024 (0x07E8) is stored as 0x07, 0xE8.
        byte[] year = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((short)date.Year));
        Array.Copy(year, 0, ret, 0, 2);
        ret[2] = (byte)date.Month;
        ret[3] = (byte)date.Day;
        // DayOfWeek counts Sunday as 0, so adding 1 stores Sunday as 1 and Saturday as 7.
        ret[4] = (byte)((int)date.DayOfWeek + 1);
        ret[5] = (byte)date.Hour;
        ret[6] = (byte)date.Minute;
        ret[7] = (byte)date.Second;
        // Ticks within the second (0 to 9,999,999) times 100 gives nanoseconds. For example, half
        // a second is 5,000,000 ticks, stored as 500,000,000 with the high byte first. The largest
        // result, 999,999,900, fits in an int.
        byte[] nanoSecond = BitConverter.GetBytes(IPAddress.HostToNetworkOrder((int)(date.TimeOfDay.Ticks % TimeSpan.TicksPerSecond * (1000000000 / TimeSpan.TicksPerSecond))));
        Array.Copy(nanoSecond, 0, ret, 8, 4);
        return ret;
    }

    public static DateTime DecodeBytes(byte[] value)
    {
        // 型は byte[12]
        ArgumentGuard.ValidateInRange<int>(value.Length, StringTable.Get(1156720227), 12, int.MaxValue);

        // The guard above rejects shorter input, while longer arrays are accepted and bytes after
        // the twelfth are ignored. Byte 4, the weekday, is never read, so a wrong weekday goes
        // unnoticed.
        ushort year = ByteConverter.ReadUInt16(value, 0);
        byte month = value[2];
        byte day = value[3];
        byte hour = value[5];
        byte minute = value[6];
        byte second = value[7];
        // The nanosecond count must stay within one second: 1,000,000,000 or more throws
        // FormatException before any DateTime is built.
        uint nanosecond = ByteConverter.ReadUInt32(value, 8);
        if (nanosecond > 999999999u)
            throw new FormatException(StringTable.Get(1156722203));

        // 年・月・日が 0 の場合は 1 にする
        if (year == 0)
            year++;
        if (month == 0)
            month++;
        if (day == 0)
            day++;

        // The DateTime constructor still throws ArgumentOutOfRangeException for other impossible
        // fields, for example month 13 or hour 24. The result is not checked against MinDate and
        // MaxDate here.
        DateTime dt = new DateTime(year, month, day, hour, minute, second);
        // A tick is 100 ns, so the division drops anything under 100 ns: 500,000,050 ns becomes
        // 5,000,000 ticks, exactly 0.5 s.
        return dt.AddTicks(nanosecond / 100);
    }

    public override bool IsValidType(object? value)
    {
        // The cast below relies on the base having accepted value as a DateTime, and the range
        // test runs only then. The result is true only for a DateTime between MinDate and MaxDate
        // inclusive.
        bool ok = base.IsValidType(value);

        if (ok)
        {
            DateTime t = (DateTime)value!;
            ok = t >= MinDate && t <= MaxDate;
        }

        return ok;
    }

    protected override System.DateTime ReadFromDevice(PlcDeviceConnection dc)
    {
        // The value read from the device goes through StoreValue, so an out-of-range read
        // throws instead of being stored; the method then returns what GetInitialValue reports.
        StoreValue(dc.ReadDateTimeLong((DateTimeLongValue)Type));
        return GetInitialValue();
    }

    protected override IPlcVariable CreateView(PlcAddress2 address)
    {
        // The view is a new variable whose parent is the given address cast to PlcValue2, with
        // this name and the current value, and its constructor applies the range check again.
        return new DateTimeVariable((PlcValue2)address, Name, GetInitialValue());
    }

    protected override void WriteToDevice(PlcDeviceConnection dc, DateTime value)
    {
        // The device write happens before the local store, so a failed write leaves the local
        // value unchanged.
        dc.WriteDateTimeLong((DateTimeLongValue)Type, value);
        StoreValue(value);
    }
}
