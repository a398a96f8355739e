/*
 * Throws a ProtocolIOException with PlcWrongBufferSize when a span holds fewer than length
 * elements.
 */
using System;

static class SpanExtensions2
{
    public static void EnsureLength<T>(this Span<T> span, int length)
    {
        if (span.Length < length)
        {
            throw new ProtocolIOException(ErrorCode.PlcWrongBufferSize, null, null);
        }
    }
}
