/*
 * Length check for received transport bytes.
 */
using System;

namespace PlcAccess
{
    internal static class SpanExtensions
    {
        /// <summary>
        /// A span exactly as long as length passes. A shorter one throws an Rfc1006Exception with
        /// ProtocolViolation, so a short frame fails as a protocol error before any indexing.
        /// </summary>
        public static void RequireLength<T>(this ReadOnlySpan<T> span, int length)
        {
            if (span.Length < length)
            {
                throw new Lorvirix.Link.IsoOnTcp.Rfc1006Exception(Lorvirix.Link.IsoOnTcp.Rfc1006Error.ProtocolViolation, null, null);
            }
        }
    }
}
