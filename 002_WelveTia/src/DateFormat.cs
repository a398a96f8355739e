/*
 * The wire layouts ByteConverter.WriteDate puts a DateTime in: a day count (DATE), the 8-byte BCD
 * DATE_AND_TIME and the 12-byte DTL. Written from that caller; the MATLAB part names the same
 * enum DateTimeFormat.
 */
internal enum DateFormat
{
    Date,
    DateAndTime,
    DateTimeLong
}
