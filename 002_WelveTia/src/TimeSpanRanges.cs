using System;

/// <summary>
/// Paired minimum and maximum durations. Each maximum is 999 times its minimum, to the nearest
/// step: 10 ms to 9.99 s, 100 ms to 99.9 s, 1 s to 999 s, and 10 s to 9990 s.
/// </summary>
internal static class TimeSpanRanges
{
    #region Fields

    private static readonly RangeCheck<TimeSpan> _Fast = new RangeCheck<TimeSpan>(new TimeSpan(0, 0, 0, 0, 100), new TimeSpan(0, 0, 1, 39, 900));
    private static readonly RangeCheck<TimeSpan> _Medium = new RangeCheck<TimeSpan>(new TimeSpan(0, 0, 0, 1, 0), new TimeSpan(0, 0, 16, 39, 0));
    private static readonly RangeCheck<TimeSpan> _Fine = new RangeCheck<TimeSpan>(new TimeSpan(0, 0, 0, 0, 10), new TimeSpan(0, 0, 0, 9, 990));
    private static readonly RangeCheck<TimeSpan> _Slow = new RangeCheck<TimeSpan>(new TimeSpan(0, 0, 0, 10, 0), new TimeSpan(0, 2, 46, 30, 0));
    #endregion

    #region Properties

    public static RangeCheck<TimeSpan> GetFast()
    {
        return _Fast;
    }

    public static RangeCheck<TimeSpan> GetMedium()
    {
        return _Medium;
    }

    public static RangeCheck<TimeSpan> GetFine()
    {
        return _Fine;
    }

    public static RangeCheck<TimeSpan> GetSlow()
    {
        return _Slow;
    }
    #endregion
}
