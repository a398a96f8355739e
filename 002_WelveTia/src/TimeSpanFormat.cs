/*
 * The wire layouts ByteConverter and the packed writer put a TimeSpan in: a signed millisecond
 * count (TIME), an unsigned one (TIME_OF_DAY, which the writer names TimeOfDay) and the S5 time
 * word. Written from those callers; the MATLAB part holds the same enum.
 */
internal enum TimeSpanFormat
{
    Time,
    UnsignedTime,
    TimeOfDay = UnsignedTime,
    S5Time
}
