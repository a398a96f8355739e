/*
 * String helpers used across the library: ordinal and case-insensitive containment and equality
 * tests, invariant formatting, grouping text into fixed-width blocks, conversion to bytes, hex
 * digests, and trimming that folds blank text into null or empty. The hash helpers all follow the
 * same steps: encode with ToBytes, hash the bytes, then format each byte and join the pieces.
 * Overloads without an encoding use Encoding.Default, the system code page on this framework, so
 * digests of non-ASCII text can differ between machines.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;


namespace PlcAccess
{
	internal static class StringExtensions
	{
		public static bool Contains(this string value, string text)
		{
			Guard2.EnsureNotNull(value, StringResources.GetString(-1445222785), false);
			// This is an ordinal search: an empty text is found at index 0 and so gives true, and
			// IndexOf throws when text is null.
			return value.IndexOf(text, StringComparison.Ordinal) != -1;
		}

		public static bool Contains(this IEnumerable<string> values, string text)
		{
			Guard2.EnsureNotNull(values, StringResources.GetString(-1445222785), false);
			// Items are compared ordinally with string.Equals, so a null item matches a null text,
			// and the loop stops at the first match.
			foreach (string item in values)
			{
				if (string.Equals(item, text))
				{
					return true;
				}
			}
			return false;
		}

		public static bool ContainsIgnoreCase(this string value, string text)
		{
			Guard2.EnsureNotNull(value, StringResources.GetString(-1445222785), false);
			return value.IndexOf(text, StringComparison.OrdinalIgnoreCase) != -1;
		}

		public static bool ContainsIgnoreCase(this IEnumerable<string> values, string text)
		{
			Guard2.EnsureNotNull(values, StringResources.GetString(-1445222785), false);
			foreach (string item in values)
			{
				if (string.Equals(item, text, StringComparison.OrdinalIgnoreCase))
				{
					return true;
				}
			}
			return false;
		}

		[DebuggerStepThrough]
		public static bool EqualsOrdinal(this string value, string other)
		{
			return string.Equals(value, other);
		}

		[DebuggerStepThrough]
		public static bool EqualsIgnoreCase(this string value, string other)
		{
			return string.Equals(value, other, StringComparison.OrdinalIgnoreCase);
		}

		[DebuggerStepThrough]
		public static string FormatInvariant(this string format, object[] args)
		{
			return string.Format(CultureInfo.InvariantCulture, format, args);
		}

		[DebuggerStepThrough]
		public static bool IsNullOrEmpty(this string value)
		{
			return string.IsNullOrEmpty(value);
		}

		public static string SplitIntoFourCharBlocks(this string value)
		{
			return SplitIntoBlocks(value, 4);
		}

		public static string SplitIntoBlocks(this string value, int blockSize)
		{
			return SplitIntoPaddedBlocks(value, blockSize, ' ');
		}

		public static string SplitIntoPaddedBlocks(this string value, int blockSize, char paddingChar)
		{
			Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
			Guard2.EnsureExclusiveRange(blockSize, StringResources.GetString(-1445203720), 0, int.MaxValue);
			// Blocks are aligned to the end of the string, so only the first block can be short,
			// and it is padded on the left. Example: "123456" with blockSize 4 gives blockCount = 2. The
			// first pass ends at 6 - 8 + 4 = 2 and yields "12", padded to "  12". The second ends
			// at 6 and yields "3456", giving "  12 3456". An empty value gives blockCount = 0 and an
			// empty result.
			int blockCount = (int)Math.Ceiling((double)value.Length / (double)blockSize);
			// The capacity allows for each block plus one separator.
			StringBuilder stringBuilder = new StringBuilder(blockCount * (blockSize + 1));
			int start = 0;
			for (int remaining = blockCount; remaining > 0; remaining--)
			{
				int end = value.Length - remaining * blockSize + blockSize;
				if (stringBuilder.Length != 0)
				{
					// The separator between blocks is always a space, whatever paddingChar is.
					stringBuilder.Append(' ');
				}
				string block = value.Substring(start, end - start);
				stringBuilder.Append(block.PadLeft(blockSize, paddingChar));
				start = end;
			}
			return stringBuilder.ToString();
		}

		public static byte[] ToBytes(this string value)
		{
			return ToBytes(value, Encoding.Default);
		}

		public static byte[] ToBytes(this string value, Encoding encoding)
		{
			Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
			Guard2.EnsureNotNull(encoding, StringResources.GetString(-1445203692), false);
			return encoding.GetBytes(value);
		}

		public static string Md5Hash(this string value)
		{
			return Md5Hash(value, Encoding.Default);
		}

		public static string Md5Hash(this string value, Encoding encoding)
		{
			Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
			Guard2.EnsureNotNull(encoding, StringResources.GetString(-1445203692), false);
			byte[] hash = null;
			using (MD5 md5 = MD5.Create())
			{
				// The digest depends on the encoding chosen, because the hash runs over the
				// encoded bytes rather than the characters.
				hash = md5.ComputeHash(ToBytes(value, encoding));
			}
			string[] parts = new string[hash.Length];
			for (int i = 0; i < hash.Length; i++)
			{
				// Each digest byte is formatted on its own with the resource format string under
				// invariant culture, and the pieces are then joined with no separator.
				parts[i] = hash[i].ToString(StringResources.GetString(-1445203675), CultureInfo.InvariantCulture);
			}
			return string.Concat(parts);
		}

		public static string Sha1Hash(this string value)
		{
			return Sha1Hash(value, Encoding.Default);
		}

		public static string Sha1Hash(this string value, Encoding encoding)
		{
			Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
			Guard2.EnsureNotNull(encoding, StringResources.GetString(-1445203692), false);
			byte[] hash = null;
			using (SHA1 sha1 = SHA1.Create())
			{
				hash = sha1.ComputeHash(ToBytes(value, encoding));
			}
			string[] parts = new string[hash.Length];
			for (int i = 0; i < hash.Length; i++)
			{
				parts[i] = hash[i].ToString(StringResources.GetString(-1445203675), CultureInfo.InvariantCulture);
			}
			return string.Concat(parts);
		}

		public static string Sha256Hash(this string value)
		{
			return Sha256Hash(value, Encoding.Default);
		}

		public static string Sha256Hash(this string value, Encoding encoding)
		{
			Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
			Guard2.EnsureNotNull(encoding, StringResources.GetString(-1445203692), false);
			byte[] hash = null;
			using (SHA256 sha256 = SHA256.Create())
			{
				hash = sha256.ComputeHash(ToBytes(value, encoding));
			}
			string[] parts = new string[hash.Length];
			for (int i = 0; i < hash.Length; i++)
			{
				parts[i] = hash[i].ToString(StringResources.GetString(-1445203675), CultureInfo.InvariantCulture);
			}
			return string.Concat(parts);
		}

		[DebuggerStepThrough]
		public static string TrimOrEmpty(this string value)
		{
			// Null becomes an empty string so callers can use the result without a null check;
			// whitespace-only input also trims to empty.
			if (value == null)
			{
				return string.Empty;
			}
			return value.Trim();
		}

		[DebuggerStepThrough]
		public static string TrimToNull(this string value)
		{
			// Null, empty and whitespace-only input all come back as null, and any other input
			// comes back trimmed. The empty check before trimming just avoids a Trim call.
			if (value == null || value.Length == 0)
			{
				return null;
			}
			value = value.Trim();
			if (value.Length == 0)
			{
				return null;
			}
			return value;
		}
	}
}
