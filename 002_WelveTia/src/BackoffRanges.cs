/*
 * Holds four fixed timer ranges as static readonly Interval<TimeSpan> fields, built once when the
 * class is first used and never changed afterwards. Each getter takes no arguments and returns one
 * field, so the getters can be called in any order and any number of times. Each interval starts
 * at one unit of its time base and ends at the longest duration for that base.
 */
using System;

/// <summary>
/// Provides the time ranges of non-IEC PLC timers for their different time bases.
/// </summary>
internal static class BackoffRanges
{
    /// <summary>
    /// Time range of non-IEC timers with 100ms base.
    /// </summary>
    private static readonly Interval<TimeSpan> _minTimeSpanOfNonIecTimer = new Interval<TimeSpan>(new TimeSpan(0, 0, 0, 0, 100), new TimeSpan(0, 0, 1, 39, 900));

    /// <summary>
    /// Time range of non-IEC timers with 1s base.
    /// </summary>
    private static readonly Interval<TimeSpan> _minTimeSpanOfNonIecTimerWith1sBase = new Interval<TimeSpan>(new TimeSpan(0, 0, 0, 1, 0), new TimeSpan(0, 0, 16, 39, 0));

    /// <summary>
    /// Time range of non-IEC timers with 10ms base.
    /// </summary>
    private static readonly Interval<TimeSpan> _minTimeSpanOfNonIecTimerWith10msBase = new Interval<TimeSpan>(new TimeSpan(0, 0, 0, 0, 10), new TimeSpan(0, 0, 0, 9, 990));

    /// <summary>
    /// Time range of non-IEC timers with 10s base.
    /// </summary>
    private static readonly Interval<TimeSpan> _minTimeSpanOfNonIecTimerWith10sBase = new Interval<TimeSpan>(new TimeSpan(0, 0, 0, 10, 0), new TimeSpan(0, 2, 46, 30, 0));

    /// <summary>
    /// Returns the time range of a non-IEC timer with 100ms base (100ms to 1 minute 39.9 seconds).
    /// </summary>
    /// <returns>Time range with 100ms base.</returns>
    public static Interval<TimeSpan> GetTinyRange()
    {
        // The TimeSpan arguments are days, hours, minutes, seconds and milliseconds, so (0, 0, 1,
        // 39, 900) is 1 min 39.9 s. The same field is returned on every call.
        return _minTimeSpanOfNonIecTimer;
    }

    /// <summary>
    /// Returns the time range of a non-IEC timer with 1s base (1s to 16 minutes 39 seconds).
    /// </summary>
    /// <returns>Time range with 1s base.</returns>
    public static Interval<TimeSpan> GetShortRange()
    {
        // The upper bound of 16 min 39 s is 999 s, which is 999 steps of the 1 s base.
        return _minTimeSpanOfNonIecTimerWith1sBase;
    }

    /// <summary>
    /// Returns the time range of a non-IEC timer with 10ms base (10ms to 9.99 seconds).
    /// </summary>
    /// <returns>Time range with 10ms base.</returns>
    public static Interval<TimeSpan> GetMediumRange()
    {
        // The upper bound of 9.99 s is 999 steps of the 10 ms base, which makes this the narrowest
        // of the four ranges.
        return _minTimeSpanOfNonIecTimerWith10msBase;
    }

    /// <summary>
    /// Returns the time range of a non-IEC timer with 10s base (10s to 2 hours 46 minutes 30 seconds).
    /// </summary>
    /// <returns>Time range with 10s base.</returns>
    public static Interval<TimeSpan> GetLongRange()
    {
        // The upper bound of 2 h 46 min 30 s is 9990 s, which is 999 steps of the 10 s base and
        // the widest of the four ranges.
        return _minTimeSpanOfNonIecTimerWith10sBase;
    }
}
