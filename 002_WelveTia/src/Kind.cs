/*
 * What a chunk handed out by FramedStream holds: data, or the end of the stream.
 */
internal enum Kind
{
    Data,
    Close
}
