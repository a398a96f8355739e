/*
 * Describes the Time data type, stored as a TimeSpan. GetInstance without arguments creates one
 * shared instance lazily under a lock, while the area overloads build a new one on every call. New
 * values start at TimeSpan.Zero.
 */
using System;

sealed class TimeValue : PlcValueType
{
    /// <summary>
    /// 24 days 20:31:23.647 equals 2,147,483,647 ms, so the range is a signed 32-bit millisecond
    /// count, the mirror of MinValue.
    /// </summary>
    public static readonly TimeSpan MaxValue = new TimeSpan(24, 20, 31, 23, 647);
    public static readonly TimeSpan MinValue = TimeSpan.FromMilliseconds(-2147483648);

    private static TimeValue? timeValue;
    private static object timeValueLock = new object();

    internal TimeValue(TagDescriptor descriptor)
        : base(descriptor) { }

    public static TimeValue GetInstance()
    {
        // The lock makes concurrent first calls share one instance instead of each creating its
        // own.
        lock (timeValueLock)
        {
            if (timeValue == null)
                timeValue = (TimeValue)(object)PlcTag.Create(PlcDataType.Time, typeof(TimeSpan));
        }
        return timeValue;
    }

    public override object CreateInstance()
    {
        return TimeSpan.Zero;
    }

    public static TimeValue GetInstance(PlcValue2 plcArea)
    {
        return (TimeValue)(object)PlcTag.Create(PlcDataType.Time, typeof(TimeSpan), plcArea);
    }

    public static TimeValue GetInstance(PlcValue2 plcArea, TrimmedName name)
    {
        return (TimeValue)(object)PlcTag.Create(PlcDataType.Time, typeof(TimeSpan), plcArea, name);
    }

    public override ITyped GetTypeInfo()
    {
        return new PlcTime2(this);
    }
}
