/*
 * Checks that a read-only span holds at least a required number of elements and raises a
 * ProtocolIOException when it does not.
 */
using System;

/// <summary>
/// <c>ReadOnlySpan</c> extensions.
/// </summary>
internal static class SpanExtensions
{
    /// <summary>
    /// Validate <typeparamref name="T"/> span length.
    /// </summary>
    /// <param name="source">Source span.</param>
    /// <param name="startIndex">Required length.</param>
    /// <typeparam name="T">Type of the <c>ReadOnlySpan</c> elements.</typeparam>
    public static void EnsureLength<T>(this ReadOnlySpan<T> source, int startIndex)
    {
        // Only a span that is too short fails: with length 4, a required length of 4 passes and 5
        // throws.
        if (source.Length < startIndex)
        {
            throw new ProtocolIOException(ErrorCode.UAC_E_REFERENCE_IS_NULL, null, null);
        }
    }
}
