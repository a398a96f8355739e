/*
 * Extension helpers on strings: ordinal and case-insensitive ordinal matching for single strings
 * and string sequences, invariant-culture formatting, right-aligned grouping into fixed-width
 * blocks, encoding to bytes, uppercase hex digests with MD5, SHA-1 and SHA-256, and trimming that
 * turns null or blank input into empty or null. Every hash helper encodes through GetEncodedBytes,
 * and the Default variants use Encoding.Default, so their output depends on the runtime's default
 * encoding.
 */
#pragma warning disable SA1649 // File name must match first type name
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

#region Internal Methods

internal static class StringExtensions
{

    [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalComparison", MessageId = "System.String.IndexOf(System.String,System.StringComparison)", Justification = "IgnoreCaseCompare")]
    public static bool ContainsOrdinal(this string parString, string parValue)
    {
        ArgumentGuard.aei(parString, StringResolver.GetString(1496441149), false);

        // An empty parValue matches at index 0, so the result is true; a null parValue makes
        // IndexOf throw ArgumentNullException.
        return parString.IndexOf(parValue, StringComparison.Ordinal) != -1;
    }

    public static bool ContainsOrdinal(this IEnumerable<string> parStringCollection, string parValue)
    {
        ArgumentGuard.aei(parStringCollection, StringResolver.GetString(1496441149), false);

        // Whole-string equality per element, not substring search; a null element matches only a
        // null parValue.
        foreach (var aString in parStringCollection)
        {
            if (string.Equals(aString, parValue, StringComparison.Ordinal)) return true;
        }
        return false;
    }

    [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalComparison", MessageId = "System.String.IndexOf(System.String,System.StringComparison)", Justification = "IgnoreCaseCompare")]
    public static bool ContainsIgnoreCase(this string parString, string parValue)
    {
        ArgumentGuard.aei(parString, StringResolver.GetString(1496441149), false);

        // Same as ContainsOrdinal but with OrdinalIgnoreCase, which folds case without culture
        // rules.
        return parString.IndexOf(parValue, StringComparison.OrdinalIgnoreCase) != -1;
    }

    public static bool ContainsIgnoreCase(this IEnumerable<string> parStringCollection, string parValue)
    {
        ArgumentGuard.aei(parStringCollection, StringResolver.GetString(1496441149), false);

        foreach (var aString in parStringCollection)
        {
            if (string.Equals(aString, parValue, StringComparison.OrdinalIgnoreCase)) return true;
        }
        return false;
    }

    [DebuggerStepThrough]
    [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalComparison", MessageId = "System.String.Equals(System.String,System.StringComparison)", Justification = "IgnoreCaseCompare")]
    public static bool EqualsOrdinal(this string parLeft, string parRight)
    {
        return string.Equals(parLeft, parRight, StringComparison.Ordinal);
    }

    [DebuggerStepThrough]
    [SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalComparison", MessageId = "System.String.Equals(System.String,System.StringComparison)", Justification = "IgnoreCaseCompare")]
    public static bool EqualsIgnoreCase(this string parLeft, string parRight)
    {
        return string.Equals(parLeft, parRight, StringComparison.OrdinalIgnoreCase);
    }

    [DebuggerStepThrough]
    public static string FormatInvariant(this string parFormat, object[] parArgs)
    {
        // The invariant culture makes numbers and dates render the same whatever the current
        // culture is.
        return string.Format(CultureInfo.InvariantCulture, parFormat, parArgs);
    }

    [DebuggerStepThrough]
    public static bool IsNullOrEmpty(this string parString)
    {
        return string.IsNullOrEmpty(parString);
    }

    public static string GroupByFour(this string parString)
    {
        return parString.GroupByWidth(4);
    }

    public static string GroupByWidth(this string parString, int parBitArrayGroup)
    {
        return parString.GroupByWidth(parBitArrayGroup, ' ');
    }

    /// <summary>
    /// Splits from the right so only the leftmost block can be short, pads that block on the left
    /// with parPad and joins blocks with single spaces. For "101101" and width 4: blocks is 2, the
    /// first end is 6 - 8 + 4 = 2, giving "10" padded to "  10" with the default pad, then "1101",
    /// so the result is "  10 1101".
    /// </summary>
    public static string GroupByWidth(this string parString, int parBitArrayGroup, char parPad)
    {
        ArgumentGuard.aei(parString, StringResolver.GetString(1496445213), false);
        ArgumentGuard.aej<int>(parBitArrayGroup, StringResolver.GetString(1496433638), 0, int.MaxValue);

        // Ceiling division gives the block count; an empty string yields 0 blocks and an empty
        // result.
        int blocks = (int)Math.Ceiling((double)parString.Length / (double)parBitArrayGroup);
        var result = new StringBuilder(blocks * (parBitArrayGroup + 1));

        int start = 0;
        for (int remaining = blocks; remaining > 0; remaining--)
        {
            int end = parString.Length - (remaining * parBitArrayGroup) + parBitArrayGroup;

            // The separator is always a space; parPad only fills the short block.
            if (result.Length != 0) result.Append(' ');

            string block = parString.Substring(start, end - start);
            result.Append(block.PadLeft(parBitArrayGroup, parPad));
            start = end;
        }
        return result.ToString();
    }

    public static byte[] GetDefaultEncodingBytes(this string parString)
    {
        return parString.GetEncodedBytes(Encoding.Default);
    }

    public static byte[] GetEncodedBytes(this string parString, Encoding parEncoding)
    {
        ArgumentGuard.aei(parString, StringResolver.GetString(1496445213), false);
        ArgumentGuard.aei(parEncoding, StringResolver.GetString(1496433170), false);

        return parEncoding.GetBytes(parString);
    }

    public static string Md5HexDefault(this string parString)
    {
        return parString.Md5Hex(Encoding.Default);
    }

    [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "MSDN")]
    public static string Md5Hex(this string parString, Encoding parEncoding)
    {
        ArgumentGuard.aei(parString, StringResolver.GetString(1496445213), false);
        ArgumentGuard.aei(parEncoding, StringResolver.GetString(1496433170), false);

        byte[] hash = null;

        using (var hashProvider = MD5.Create())
        {
            hash = hashProvider.ComputeHash(parString.GetEncodedBytes(parEncoding));
        }

        // The 16-byte digest becomes 32 uppercase hex characters, two per byte, in byte order.
        var format = CultureInfo.InvariantCulture;
        var hashParts = new string[hash.Length];
        for (int i = 0; i < hash.Length; i++)
        {
            hashParts[i] = hash[i].ToString("X2", format);
        }
        return string.Concat(hashParts);
    }

    public static string Sha1HexDefault(this string parString)
    {
        return parString.Sha1Hex(Encoding.Default);
    }

    [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "MSDN")]
    public static string Sha1Hex(this string parString, Encoding parEncoding)
    {
        ArgumentGuard.aei(parString, StringResolver.GetString(1496445213), false);
        ArgumentGuard.aei(parEncoding, StringResolver.GetString(1496433170), false);

        byte[] hash = null;
        using (var sha1 = SHA1.Create())
        {
            hash = sha1.ComputeHash(parString.GetEncodedBytes(parEncoding));
        }

        // The 20-byte digest becomes 40 uppercase hex characters, two per byte.
        var format = CultureInfo.InvariantCulture;
        var hashParts = new string[hash.Length];
        for (int i = 0; i < hash.Length; i++)
        {
            hashParts[i] = hash[i].ToString("X2", format);
        }
        return string.Concat(hashParts);
    }

    public static string Sha256HexDefault(this string parString)
    {
        return parString.Sha256Hex(Encoding.Default);
    }

    [SuppressMessage("Microsoft.Usage", "CA2202:Do not dispose objects multiple times", Justification = "MSDN")]
    public static string Sha256Hex(this string parString, Encoding parEncoding)
    {
        ArgumentGuard.aei(parString, StringResolver.GetString(1496445213), false);
        ArgumentGuard.aei(parEncoding, StringResolver.GetString(1496433170), false);

        byte[] hash = null;
        using (var sha256 = SHA256.Create())
        {
            hash = sha256.ComputeHash(parString.GetEncodedBytes(parEncoding));
        }

        // The 32-byte digest becomes 64 uppercase hex characters, two per byte.
        var format = CultureInfo.InvariantCulture;
        var hashParts = new string[hash.Length];
        for (int i = 0; i < hash.Length; i++)
        {
            hashParts[i] = hash[i].ToString("X2", format);
        }
        return string.Concat(hashParts);
    }

    [DebuggerStepThrough]
    public static string TrimOrEmpty(this string parString)
    {
        // Null becomes an empty string; anything else loses leading and trailing white space.
        return parString == null ? string.Empty : parString.Trim();
    }

    [DebuggerStepThrough]
    public static string TrimToNull(this string parString)
    {
        // Null, empty and white-space-only strings all return null; any other string comes back
        // trimmed.
        if (parString == null || parString.Length == 0) return null;
        parString = parString.Trim();
        if (parString.Length == 0) return null;
        return parString;
    }
}
#endregion
