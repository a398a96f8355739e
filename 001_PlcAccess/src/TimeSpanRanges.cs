/*
 * Holds four fixed TimeSpan ranges, each running from a lower bound up to 999 times that bound,
 * handed out through getters.
 */
using WelveTia.Advanced;
using System;

internal static class TimeSpanRanges {
    /// <summary>
    /// 100 ms up to 1 min 39.9 s.
    /// </summary>
    private static readonly S5TimeRange<TimeSpan> shortRange = new S5TimeRange<TimeSpan>(new TimeSpan(0, 0, 0, 0, 100), new TimeSpan(0, 0, 1, 39, 900));

    /// <summary>
    /// 1 s up to 999 s, which is 16 min 39 s.
    /// </summary>
    private static readonly S5TimeRange<TimeSpan> mediumRange = new S5TimeRange<TimeSpan>(new TimeSpan(0, 0, 0, 1, 0), new TimeSpan(0, 0, 16, 39, 0));

    /// <summary>
    /// 10 ms up to 9.99 s, the smallest of the four ranges.
    /// </summary>
    private static readonly S5TimeRange<TimeSpan> fineRange = new S5TimeRange<TimeSpan>(new TimeSpan(0, 0, 0, 0, 10), new TimeSpan(0, 0, 0, 9, 990));

    /// <summary>
    /// 10 s up to 9,990 s, which is 2 h 46 min 30 s.
    /// </summary>
    private static readonly S5TimeRange<TimeSpan> longRange = new S5TimeRange<TimeSpan>(new TimeSpan(0, 0, 0, 10, 0), new TimeSpan(0, 2, 46, 30, 0));

    public static S5TimeRange<TimeSpan> GetShortTimeRange() {
        return shortRange;
    }

    public static S5TimeRange<TimeSpan> GetMediumTimeRange() {
        return mediumRange;
    }

    public static S5TimeRange<TimeSpan> GetFineTimeRange() {
        return fineRange;
    }

    public static S5TimeRange<TimeSpan> GetLongTimeRange() {
        return longRange;
    }
}
