/*
 * The wire layouts NetworkByteConverter writes a TimeSpan in: a signed millisecond count (TIME), an
 * unsigned one (TIME_OF_DAY, which PlcWriter names TimeOfDay) and the S5 time word.
 */
namespace PlcAccess
{
    internal enum TimeSpanFormat
    {
        Time,
        UnsignedTime,
        TimeOfDay = UnsignedTime,
        S5Time
    }
}
