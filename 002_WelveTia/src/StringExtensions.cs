using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Welrator.Advanced;

/// <summary>
/// Contiene metodi di estensione per gli oggetti string.
/// </summary>
internal static class StringExtensions
{
	/// <summary>
	/// Indica se una stringa contiene una specifica stringa utilizzando il metodo di comparazione ordinale.
	/// </summary>
	/// <param name="string"></param>
	/// <param name="value">Stringa da confrontare con la stringa di destinazione.</param>
	/// <returns>
	/// <see langword="true"/> se la stringa contiene il valore specificato; <see langword="false"/> in caso contrario.
	/// </returns>
	public static bool ContainsOrdinal(this string @string, string value)
	{
		// Only the source string is checked here. A null value reaches IndexOf, which throws
		// ArgumentNullException. An empty value is found at index 0, so the result is true.
		ArgumentGuard.ValidateNotNull(@string, StringTable.Get(1156724471), false);

		return @string.IndexOf(value, StringComparison.Ordinal) != -1;
	}

	/// <summary>
	/// Indica se una sequenza contiene una specifica stringa utilizzando il metodo di comparazione ordinale.
	/// </summary>
	/// <param name="items"></param>
	/// <param name="value">Stringa da confrontare con la stringa di destinazione.</param>
	/// <returns>
	/// <see langword="true"/> se la sequenza contiene il valore specificato; <see langword="false"/> in caso contrario.
	/// </returns>
	public static bool ContainsOrdinal(this IEnumerable<string> items, string value)
	{
		ArgumentGuard.ValidateNotNull(items, StringTable.Get(1156724471), false);
		// Each element is compared whole rather than searched for a substring, and a null value
		// matches a null element.
		foreach (string @string in items)
		{
			if (string.Equals(@string, value, StringComparison.Ordinal))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Indica se una stringa contiene una specifica stringa senza distinzione tra maiuscole e minuscole.
	/// </summary>
	/// <param name="string"></param>
	/// <param name="value">Stringa da confrontare con la stringa di destinazione.</param>
	/// <returns>
	/// <see langword="true"/> se la stringa contiene il valore specificato; <see langword="false"/> in caso contrario.
	/// </returns>
	public static bool ContainsIgnoreCase(this string @string, string value)
	{
		ArgumentGuard.ValidateNotNull(@string, StringTable.Get(1156724471), false);

		// OrdinalIgnoreCase compares with simple case folding, independent of the current culture.
		return @string.IndexOf(value, StringComparison.OrdinalIgnoreCase) != -1;
	}

	/// <summary>
	/// Indica se una sequenza contiene una specifica stringa senza distinzione tra maiuscole e minuscole.
	/// </summary>
	/// <param name="items"></param>
	/// <param name="value">Stringa da confrontare con la stringa di destinazione.</param>
	/// <returns>
	/// <see langword="true"/> se la sequenza contiene il valore specificato; <see langword="false"/> in caso contrario.
	/// </returns>
	public static bool ContainsIgnoreCase(
		this IEnumerable<string> items, string value)
	{
		ArgumentGuard.ValidateNotNull(items, StringTable.Get(1156724471), false);
		foreach (string @string in items)
		{
			// The elements are matched whole and without regard to case, so "ab" does not match
			// "xAB" but does match "AB".
			if (string.Equals(@string, value, StringComparison.OrdinalIgnoreCase))
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Compares two specified String objects using the comparison rule and indicates whether the first is equal to the second.
	/// </summary>
	/// <param name="string">Il valore da valutare.</param>
	/// <param name="value">String da confrontare.</param>
	/// <returns><c>true</c> se la stringa corrisponde con il valore specificato, altrimenti <c>false</c>.</returns>
	[DebuggerStepThrough]
	public static bool EqualsOrdinal(this string @string, string value)
	{
		// Two nulls compare equal; null and an empty string do not.
		return string.Equals(@string, value, StringComparison.Ordinal);
	}

	/// <summary>
	/// Compares two specified String objects using the comparison rule and indicates whether the first is equal to the second.
	/// </summary>
	/// <param name="string">Il valore da valutare.</param>
	/// <param name="value">String da confrontare.</param>
	/// <returns><c>true</c> se la stringa corrisponde con il valore specificato, altrimenti <c>false</c>.</returns>
	[DebuggerStepThrough]
	public static bool EqualsIgnoreCase(this string @string, string value)
	{
		return string.Equals(@string, value, StringComparison.OrdinalIgnoreCase);
	}

	/// <summary>
	/// Formatta la stringa con gli argomenti specificati utilizzando la cultura invariante.
	/// </summary>
	/// <param name="string">Il formato da utilizzare.</param>
	/// <param name="args">Argomenti dell'espressione.</param>
	/// <returns>La stringa formattata.</returns>
	[DebuggerStepThrough]
	public static string FormatInvariant(this string @string, object[] args)
	{
		// The invariant culture keeps number and date formatting the same on every machine.
		return string.Format(CultureInfo.InvariantCulture, @string, args);
	}

	/// <summary>
	/// Indica se la stringa specificata è nulla o ha lunghezza nulla.
	/// </summary>
	/// <param name="value">Il valore da valutare.</param>
	/// <returns><c>true</c> se la stringa è nulla o vuota; altrimenti <c>false</c>.</returns>
	[DebuggerStepThrough]
	public static bool IsNullOrEmpty(this string value)
	{
		// Because this is an extension method, it can be called on a null reference without
		// throwing.
		return string.IsNullOrEmpty(value);
	}

	/// <summary>
	/// Esegue un pad della stringa corrente con i caratteri iniziali a gruppi di 4.
	/// </summary>
	/// <param name="string">Il valore da elaborare.</param>
	/// <returns>Un valore per il gruppo di caratteri definito.</returns>
	public static string FormatGroupsOfFour(this string @string)
	{
		// Shorthand for groups of four padded with spaces, which suits key-style strings.
		return FormatGroups(@string, 4);
	}

	/// <summary>
	/// Esegue un pad della stringa corrente con i caratteri iniziali raggruppati per la dimensione specificata.
	/// </summary>
	/// <param name="string">Il valore da elaborare.</param>
	/// <param name="groups">Numero di caratteri da aggiungere al raggruppamento.</param>
	/// <returns>Un valore per il gruppo di caratteri definito.</returns>
	public static string FormatGroups(this string @string, int groups)
	{
		// Pads the short leading group with spaces.
		return FormatGroups(@string, groups, ' ');
	}

	/// <summary>
	/// Esegue un pad della stringa corrente con i caratteri iniziali raggruppati per la dimensione specificata.
	/// </summary>
	/// <param name="string">Il valore da elaborare.</param>
	/// <param name="groups">Numero di caratteri da aggiungere al raggruppamento.</param>
	/// <param name="c">Il carattere da utilizzare per il padding del gruppo di caratteri.</param>
	/// <returns>Un valore per il gruppo di caratteri definito.</returns>
	public static string FormatGroups(this string @string, int groups, char c)
	{
		ArgumentGuard.ValidateNotNull(@string, StringTable.Get(1156718909), false);
		ArgumentGuard.ValidateInRangeExclusive<int>(groups, StringTable.Get(1156736582), 0, int.MaxValue);

		// Number of groups, rounded up so a partial group counts: six characters in groups of four
		// give two. An empty string gives zero, the loop is skipped and the result is empty.
		int gcount = (int)Math.Ceiling(@string.Length / (double)groups);
		// The capacity covers each group plus one separator.
		StringBuilder builder = new StringBuilder(gcount * (groups + 1));
		for (int i = 0; gcount > 0; gcount--)
		{
			// End index of the current group, counted from the right so that only the first group
			// can be short. For "123456" with groups of 4, the first pass gives x = 6 - 8 + 4 = 2
			// and the second gives x = 6 - 4 + 4 = 6.
			int x = (@string.Length - gcount * groups) + groups;
			if (builder.Length != 0)
			{
				// Groups are always separated by a space; c is used only for padding.
				_ = builder.Append(' ');
			}

			string gselection = @string.Substring(i, x - i);
			// Only the short first group gets padding. "12" becomes two pad characters followed by
			// 12, so "123456" turns into "  12 3456" when c is a space.
			_ = builder.Append(gselection.PadLeft(groups, c));
			i = x;
		}

		return builder.ToString();
	}

	/// <summary>
	/// Converte la stringa in una sequenza di byte con la codifica predefinita.
	/// </summary>
	/// <param name="string"></param>
	/// <returns></returns>
	public static byte[] ToBytes(this string @string)
	{
		// On .NET Framework, Encoding.Default is the system ANSI code page, so the bytes, and
		// every hash built on them, can differ between machines.
		return ToBytes(@string, Encoding.Default);
	}

	/// <summary>
	/// Converte la stringa in una sequenza di byte con la codifica specificata.
	/// </summary>
	/// <param name="string"></param>
	/// <param name="encoding"></param>
	/// <returns></returns>
	public static byte[] ToBytes(this string @string, Encoding encoding)
	{
		ArgumentGuard.ValidateNotNull(@string, StringTable.Get(1156718909), false);
		ArgumentGuard.ValidateNotNull(encoding, StringTable.Get(1156736634), false);
		return encoding.GetBytes(@string);
	}

	/// <summary>
	/// Calculate the MD5 hash for the specified string.
	/// </summary>
	/// <param name="string"></param>
	/// <returns></returns>
	public static string Md5Hash(this string @string)
	{
		// Uses Encoding.Default, so the same text can hash differently on machines with another
		// code page.
		return Md5Hash(@string, Encoding.Default);
	}

	/// <summary>
	/// Calculate the MD5 hash for the specified string.
	/// </summary>
	/// <param name="string"></param>
	/// <param name="encoding"></param>
	/// <returns></returns>
	public static string Md5Hash(this string @string, Encoding encoding)
	{
		ArgumentGuard.ValidateNotNull(@string, StringTable.Get(1156718909), false);
		ArgumentGuard.ValidateNotNull(encoding, StringTable.Get(1156736634), false);
		byte[] tmpSource = null;
		// The hasher is disposed as soon as the digest has been computed.
		using (MD5 md5 = MD5.Create())
		{
			tmpSource = md5.ComputeHash(ToBytes(@string, encoding));
		}

		CultureInfo invariant = CultureInfo.InvariantCulture;
		string[] selection = new string[tmpSource.Length];
		for (int i = 0; i < tmpSource.Length; i++)
		{
			// Each digest byte is turned into text with a format string from StringTable and the
			// invariant culture, and the pieces are joined with no separator.
			selection[i] = tmpSource[i].ToString(StringTable.Get(1156736619), invariant);
		}

		return string.Concat(selection);
	}

	/// <summary>
	/// Calculate the SHA-1 hash for the specified string.
	/// </summary>
	/// <param name="string"></param>
	/// <returns></returns>
	public static string Sha1Hash(this string @string)
	{
		// Depends on the machine code page in the same way as Md5Hash.
		return Sha1Hash(@string, Encoding.Default);
	}

	/// <summary>
	/// Calculate the SHA-1 hash for the specified string.
	/// </summary>
	/// <param name="string"></param>
	/// <param name="encoding"></param>
	/// <returns></returns>
	public static string Sha1Hash(this string @string, Encoding encoding)
	{
		ArgumentGuard.ValidateNotNull(@string, StringTable.Get(1156718909), false);
		ArgumentGuard.ValidateNotNull(encoding, StringTable.Get(1156736634), false);
		byte[] tmpSource = null;
		using (SHA1 sha1 = SHA1.Create())
		{
			tmpSource = sha1.ComputeHash(ToBytes(@string, encoding));
		}

		CultureInfo invariant = CultureInfo.InvariantCulture;
		string[] selection = new string[tmpSource.Length];
		for (int i = 0; i < tmpSource.Length; i++)
		{
			// Formatted the same way as in Md5Hash, so the three hash methods differ only in the
			// algorithm and the digest length.
			selection[i] = tmpSource[i].ToString(StringTable.Get(1156736619), invariant);
		}

		return string.Concat(selection);
	}

	/// <summary>
	/// Calculate the SHA-256 hash for the specified string.
	/// </summary>
	/// <param name="string"></param>
	/// <returns></returns>
	public static string Sha256Hash(this string @string)
	{
		// Depends on the machine code page in the same way as the other hash overloads.
		return Sha256Hash(@string, Encoding.Default);
	}

	/// <summary>
	/// Calculate the SHA-256 hash for the specified string.
	/// </summary>
	/// <param name="string"></param>
	/// <param name="encoding"></param>
	/// <returns></returns>
	public static string Sha256Hash(this string @string, Encoding encoding)
	{
		ArgumentGuard.ValidateNotNull(@string, StringTable.Get(1156718909), false);
		ArgumentGuard.ValidateNotNull(encoding, StringTable.Get(1156736634), false);
		byte[] tmpSource = null;
		using (SHA256 sha256 = SHA256.Create())
		{
			tmpSource = sha256.ComputeHash(ToBytes(@string, encoding));
		}

		CultureInfo invariant = CultureInfo.InvariantCulture;
		string[] selection = new string[tmpSource.Length];
		for (int i = 0; i < tmpSource.Length; i++)
		{
			// Formats each byte with the same format string as the other hash methods.
			selection[i] = tmpSource[i].ToString(StringTable.Get(1156736619), invariant);
		}

		return string.Concat(selection);
	}

	/// <summary>
	/// Restituisce una copia della stringa originale senza i caratteri di spazio iniziali o finali.
	/// </summary>
	/// <param name="string"></param>
	/// <returns>La stringa corrente con la rimozione dei caratteri di spazio eventualmente predisposti.</returns>
	[DebuggerStepThrough]
	public static string TrimOrEmpty(this string @string)
	{
		if (@string is null)
		{
			// A null input becomes an empty string, never null.
			return string.Empty;
		}

		return @string.Trim();
	}

	/// <summary>
	/// Restituisce una copia della stringa originale senza i caratteri di spazio iniziali o finali.
	/// </summary>
	/// <param name="string"></param>
	/// <returns>La stringa corrente con la rimozione dei caratteri di spazio, o <see langword="null"/> se vuota.</returns>
	[DebuggerStepThrough]
	public static string TrimOrNull(this string @string)
	{
		if (@string is null || @string.Length == 0)
		{
			// Null and empty inputs return null without trimming.
			return null;
		}

		@string = @string.Trim();
		if (@string.Length == 0)
		{
			// Input made only of whitespace also becomes null once trimmed.
			return null;
		}

		return @string;
	}
}
