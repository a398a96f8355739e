/*
 * The wire layouts NetworkByteConverter writes a DateTime in: a day count (DATE), the 8-byte BCD
 * DATE_AND_TIME and the 12-byte DTL.
 */
namespace PlcAccess
{
    internal enum DateTimeFormat
    {
        Date,
        DateAndTime,
        DateTimeLong
    }
}
