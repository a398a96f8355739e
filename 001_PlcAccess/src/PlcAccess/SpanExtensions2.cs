/*
 * Throws Rfc1006Exception with ProtocolViolation when a span is shorter than the required length;
 * for example, three elements checked against length four fail.
 */
using System;
using Lorvirix.Link;
using Lorvirix.Link.IsoOnTcp;

namespace PlcAccess
{
    internal static class SpanExtensions2
    {
        public static void EnsureLength<T>(this Span<T> span, int length)
        {
            if (span.Length < length)
            {
                throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, null, null);
            }
        }
    }
}
