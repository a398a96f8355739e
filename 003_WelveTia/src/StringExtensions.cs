using System;
using System.Globalization;
using System.Text;

/// <summary>
/// ExtensionMethods-Klasse mit n?tzlichen Methoden auf String-Instanzen.
/// </summary>
internal static class StringExtensions
{
    /// <summary>
    ///     Bestimmt, ob die angegebene Teilzeichenfolge im diesem String vorkommt unter Anwendung der Ordinalsuche.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Diese Methode bietet einen besser lesbaren Weg, um für den Fall, bei diesem Vergleichstyp eine <see cref="string.Contains(string)"/> Abfrage duchzuf?hren.
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="substring">Die Zeichenkette, nach der gesucht wird.</param>
    /// <returns>
    ///     <c>true</c>, wenn der Parameter <paramref name="substring"/> vorkommt; ansonsten <c>false</c>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/> ist <c>null</c>.
    ///     </para>
    /// </exception>
    public static bool ContainsOrdinal(this string @this, string substring)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596909302), false);

        // An empty substring is always found, because IndexOf returns 0 for it. A null substring
        // makes IndexOf throw ArgumentNullException.
        return (@this.IndexOf(substring, StringComparison.Ordinal) != -1);
    }

    /// <summary>
    ///     Bestimmt, ob die angegebene Zeichenkette in dieser Auflistung vorkommt unter Anwendung der Ordinalsuche.
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="System.Collections.Generic.IEnumerable{T}"/> Schnittstelle.</param>
    /// <param name="text">Die Zeichenkette, nach der gesucht wird.</param>
    /// <returns>
    ///     <c>true</c>, wenn der Parameter <paramref name="text"/> vorkommt; ansonsten <c>false</c>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/> ist <c>null</c>.
    ///     </para>
    /// </exception>
    public static bool ContainsOrdinalItem(this System.Collections.Generic.IEnumerable<string> @this, string text)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596909302), false);

        foreach (var o in @this)
        {
            // Items are not null-checked; a null item matches a null text.
            if (string.Equals(o, text, StringComparison.Ordinal))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    ///     Bestimmt, ob die angegebene Teilzeichenfolge im diesem String vorkommt ohne Berücksichtigung der Gro?-und Kleinschreibung.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Diese Methode bietet einen besser lesbaren Weg, um für den Fall, bei diesem Vergleichstyp eine <see cref="string.Contains(string)"/> Abfrage duchzuf?hren.
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="substring">Die Zeichenkette, nach der gesucht wird.</param>
    /// <returns>
    ///     <c>true</c>, wenn der Parameter <paramref name="substring"/> vorkommt; ansonsten <c>false</c>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/> ist <c>null</c>.
    ///     </para>
    /// </exception>
    public static bool ContainsIgnoreCase(this string @this, string substring)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596909302), false);

        // The comparison uses invariant case mapping, so the result does not depend on the current
        // culture.
        return (@this.IndexOf(substring, StringComparison.OrdinalIgnoreCase) != -1);
    }

    /// <summary>
    ///     Bestimmt, ob die angegebene Zeichenkette in dieser Auflistung vorkommt ohne Berücksichtigung der Groß- und Kleinschreibung.
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="System.Collections.Generic.IEnumerable{T}"/> Schnittstelle.</param>
    /// <param name="text">Die Zeichenkette, nach der gesucht wird.</param>
    /// <returns>
    ///     <c>true</c>, wenn der Parameter <paramref name="text"/> vorkommt; ansonsten <c>false</c>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/> ist <c>null</c>.
    ///     </para>
    /// </exception>
    public static bool ContainsIgnoreCaseItem(this System.Collections.Generic.IEnumerable<string> @this, string text)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596909302), false);

        foreach (var o in @this)
        {
            if (string.Equals(o, text, StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    ///     Indicates whether this string is equal to another specified string unter Anwendung der Ordinalsuche.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Diese Methode bietet einen besser lesbaren Weg, um für den Fall, bei diesem Vergleichstyp eine <see cref="string.Equals(string, string, StringComparison)"/> Abfrage duchzuf?hren.
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="comparison">Die Zeichenkette, die dieser Instanz verglichen werden soll.</param>
    /// <returns>
    ///     <c>true</c>, wenn die angegebene Zeichenkette gleich der aktuellen Zeichenfolge ist; ansonsten <c>false</c>.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough()]
    public static bool EqualsOrdinal(this string @this, string comparison)
    {
        // No guard here, so this also works on a null receiver; two nulls compare equal.
        return string.Equals(@this, comparison, StringComparison.Ordinal);
    }

    /// <summary>
    ///     Indicates whether this string is equal to another specified string ohne Berücksichtigung der Groß- und Kleinschreibung.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Diese Methode bietet einen besser lesbaren Weg, um für den Fall, bei diesem Vergleichstyp eine <see cref="string.Equals(string, string, StringComparison)"/> Abfrage duchzuf?hren.
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="comparison">Die Zeichenkette, die dieser Instanz verglichen werden soll.</param>
    /// <returns>
    ///     <c>true</c>, wenn die angegebene Zeichenkette gleich der aktuellen Zeichenfolge ist; ansonsten <c>false</c>.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough()]
    public static bool EqualsIgnoreCase(this string @this, string comparison)
    {
        // As in EqualsOrdinal, null on either side is allowed and two nulls are equal.
        return string.Equals(@this, comparison, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    ///     Ersetzt in der angegebenen Zeichenkette das Vorkommen eines oder mehrere Platzhalter-Vorkommen durch die String-ReZeichenkettenentationsform des entsprechenden Arguments in einer Argumentliste .
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="params">Ein Array von Objekten.</param>
    /// <returns>
    ///      Eine Kopie der Zeichenkette, die im Parameter <paramref name="this"/> angegeben ist, wobei alle Formatelemente durch die Stringentsprechung der entsprechenden Objekte im Parameter <paramref name="params"/> ersetzt wurden.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/> ist <c>null</c>.
    ///     </para>
    /// </exception>
    /// <exception cref="FormatException">
    ///     <para>
    ///         Der Formatbezeichner in <paramref name="this"/> weist einen falschen Wert auf.
    ///     </para>
    ///     <para>
    ///         -Oder-
    ///     </para>
    ///     <para>
    ///         Der Indexposten in <paramref name="this"/> kann nicht aufgelöst werden.
    ///     </para>
    /// </exception>
    [System.Diagnostics.DebuggerStepThrough()]
    public static string FormatInvariant(this string @this, object[] @params)
    {
        // The invariant culture keeps number and date formatting independent of the thread
        // culture, so 1.5 stays "1.5" rather than "1,5". A null format string throws
        // ArgumentNullException.
        return string.Format(CultureInfo.InvariantCulture, @this, @params);
    }

    /// <summary>
    ///     Gibt an, ob die angegebene Zeichenkette <c>null</c> oder ein leerer String ist.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         Diese Methode bietet einen besser lesbaren Weg, um für eine Nullzeichenkette oder leere Zeichenkette eine <see cref="bool"/> Abfrage duchzuf?hren.
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <returns>
    ///      <c>true</c>, wenn der Parameter <paramref name="this"/> <c>null</c> oder ein leerer String ist; ansonsten<c>false</c>.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough()]
    public static bool IsNullOrEmpty(this string @this)
    {
        // A string of only white space does not count as empty here.
        return string.IsNullOrEmpty(@this);
    }

    /// <summary>
    ///     Teilt die Zeichenfolge in Abschnitte zu je 4 Zeichen, die links mit Leerzeichen aufgefüllt werden.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         <see cref="Indent4(string)"/> entspricht <c>this.Indent(4)</c>
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <returns>
    ///      Die durch Leerzeichen getrennten Abschnitte der Zeichenfolge <paramref name="this"/>.
    /// </returns>
    public static string Indent4(this string @this)
    {
        return @this.Indent(4);
    }

    /// <summary>
    ///     Teilt die Zeichenfolge in Abschnitte der angegebenen Länge, die links mit Leerzeichen aufgefüllt werden.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         <see cref="Indent(string, int)"/> entspricht <c>this.PadChunks(totalWidth, ' ')</c>
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="totalWidth">Die Anzahl Zeichen eines Abschnitts.</param>
    /// <returns>
    ///      Die durch Leerzeichen getrennten Abschnitte der Zeichenfolge <paramref name="this"/>.
    /// </returns>
    public static string Indent(this string @this, int totalWidth)
    {
        return @this.PadChunks(totalWidth, ' ');
    }

    /// <summary>
    ///     Teilt die Zeichenfolge von rechts in Abschnitte der angegebenen Länge, füllt jeden Abschnitt links mit dem angegebenen Zeichen auf und verbindet sie durch Leerzeichen.
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="totalWidth">Die Anzahl Zeichen eines Abschnitts.</param>
    /// <param name="paddingChar">Ein Unicode-Zeichen, das als Füllzeichen verwendet werden soll.</param>
    /// <returns>
    ///      Die durch Leerzeichen getrennten, mit <paramref name="paddingChar"/> aufgefüllten Abschnitte der Zeichenfolge <paramref name="this"/>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/> ist <c>null</c>.
    ///     </para>
    /// </exception>
    /// <exception cref="ArgumentOutOfRangeException">
    ///     <para>
    ///         <paramref name="totalWidth"/> ist kleiner als 0.
    ///     </para>
    /// </exception>
    public static string PadChunks(this string @this, int totalWidth, char paddingChar)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596913034), false);
        ArgumentGuard.ValidateInRange<int>(totalWidth, StringResolver.GetString(1596899689), 0, int.MaxValue);

        // The chunk count rounds up: length 10 with width 4 gives 3 chunks. An empty string gives
        // 0 chunks and an empty result.
        int padCount = (int)Math.Ceiling((double)@this.Length / totalWidth);

        // The capacity reserves one separator per chunk.
        var sb = new StringBuilder(padCount * (totalWidth + 1));

        int lastCutPosition = 0;

        for (int i = padCount; i > 0; i--)
        {
            // Cuts are counted from the end, so only the first chunk can be short. For
            // "ABCDEFGHIJ" with width 4, the cuts fall at 2, 6 and 10, which gives "  AB CDEF
            // GHIJ".
            int cutPosition = @this.Length - (i * totalWidth) + totalWidth;

            // The separator goes before every chunk except the first.
            if (sb.Length != 0)
            {
                sb.Append(' ');
            }

            string sCurrentText = @this.Substring(lastCutPosition, cutPosition - lastCutPosition);

            // Padding only changes the first chunk, because every later chunk already has full
            // width.
            sb.Append(sCurrentText.PadLeft(totalWidth, paddingChar));

            lastCutPosition = cutPosition;
        }

        return sb.ToString();
    }

    /// <summary>
    ///     Wandelt die Zeichenfolge als byte[] mit der Codepage <see cref="Encoding.Default"/> um.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         <see cref="ToBytes(string)"/> entspricht <c>this.ToBytesWithEncoding(Encoding.Default)</c>
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <returns>
    ///     Ein byte[] der Zeichencodierung für die Zeichenfolge <paramref name="this"/>.
    /// </returns>
    public static byte[] ToBytes(this string @this)
    {
        // Encoding.Default is UTF-8 on .NET Core but the system ANSI code page on .NET Framework.
        // The bytes of non-ASCII text, and so every hash built on them, can therefore differ
        // between runtimes.
        return @this.ToBytesWithEncoding(Encoding.Default);
    }

    /// <summary>
    ///     Wandelt die Zeichenfolge als byte[] mit der angegebenen Codepage um.
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="encoding">Ein Codierungsformat.</param>
    /// <returns>
    ///     Ein byte[] der Zeichencodierung für die Zeichenfolge <paramref name="this"/>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/>ist <c>null</c>.
    ///     </para>
    ///     <para>
    ///         -Oder-
    ///     </para>
    ///     <para>
    ///         <paramref name="encoding"/>ist <c>null</c>.
    ///     </para>
    /// </exception>
    public static byte[] ToBytesWithEncoding(this string @this, Encoding encoding)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596913034), false);
        ArgumentGuard.ValidateNotNull(encoding, StringResolver.GetString(1596899709), false);

        return encoding.GetBytes(@this);
    }

    /// <summary>
    ///     Ruft eine Zeichenkette mit der MD5-Pr?fsumme der gespeicherten Zeichenfolge ab, codiert mit der Codepage <see cref="Encoding.Default"/>.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         <see cref="ToMd5Hex(string)"/> entspricht <c>this.ToMd5HexWithEncoding(Encoding.Default)</c>
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <returns>
    ///     Eine Zeichenkette mit der MD5-Pr?fsumme der Zeichenfolge <paramref name="this"/>.
    /// </returns>
    public static string ToMd5Hex(this string @this)
    {
        return @this.ToMd5HexWithEncoding(Encoding.Default);
    }

    /// <summary>
    ///     Ruft eine Zeichenkette mit der MD5-Pr?fsumme der gespeicherten Zeichenfolge ab, codiert mit der angegebenen Codepage.
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="encoding">Ein Codierungsformat.</param>
    /// <returns>
    ///     Eine Zeichenkette mit der MD5-Pr?fsumme der Zeichenfolge <paramref name="this"/>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/> ist <c>null</c>.
    ///     </para>
    ///     <para>
    ///         -Oder-
    ///     </para>
    ///     <para>
    ///         <paramref name="encoding"/> ist <c>null</c>.
    ///     </para>
    /// </exception>
    public static string ToMd5HexWithEncoding(this string @this, Encoding encoding)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596913034), false);
        ArgumentGuard.ValidateNotNull(encoding, StringResolver.GetString(1596899709), false);

        byte[] hash = null;

        // The hash object is disposed as soon as the digest is computed. An MD5 digest is 16 bytes
        // long.
        using (var md5 = System.Security.Cryptography.MD5.Create())
        {
            hash = md5.ComputeHash(@this.ToBytesWithEncoding(encoding));
        }

        var countBuilder = CultureInfo.InvariantCulture;

        var stringBuilder = new string[hash.Length];

        for (int a = 0; a < hash.Length; a++)
        {
            // Each byte is formatted with the resolved format string under the invariant culture.
            // The parts are joined with no separator.
            stringBuilder[a] = hash[a].ToString(StringResolver.GetString(1596899470), countBuilder);
        }

        return string.Concat(stringBuilder);
    }

    /// <summary>
    ///     Ruft eine Zeichenkette mit der SHA-1-Pr?fsumme der gespeicherten Zeichenfolge ab, codiert mit der Codepage <see cref="Encoding.Default"/>.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         <see cref="ToSha1Hex(string)"/> entspricht <c>this.ToSha1HexWithEncoding(Encoding.Default)</c>
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <returns>
    ///     Eine Zeichenkette mit der SHA-1-Pr?fsumme der Zeichenfolge <paramref name="this"/>.
    /// </returns>
    public static string ToSha1Hex(this string @this)
    {
        return @this.ToSha1HexWithEncoding(Encoding.Default);
    }

    /// <summary>
    ///     Ruft eine Zeichenkette mit der SHA-1-Pr?fsumme der gespeicherten Zeichenfolge ab, codiert mit der angegebenen Codepage.
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="encoding">Ein Codierungsformat.</param>
    /// <returns>
    ///     Eine Zeichenkette mit der SHA-1-Pr?fsumme der Zeichenfolge <paramref name="this"/>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/> ist <c>null</c>.
    ///     </para>
    ///     <para>
    ///         -Oder-
    ///     </para>
    ///     <para>
    ///         <paramref name="encoding"/> ist <c>null</c>.
    ///     </para>
    /// </exception>
    public static string ToSha1HexWithEncoding(this string @this, Encoding encoding)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596913034), false);
        ArgumentGuard.ValidateNotNull(encoding, StringResolver.GetString(1596899709), false);

        byte[] hash = null;

        using (var sha1 = System.Security.Cryptography.SHA1.Create())
        {
            // Same scheme as the MD5 variant; a SHA-1 digest is 20 bytes long.
            hash = sha1.ComputeHash(@this.ToBytesWithEncoding(encoding));
        }

        var countBuilder = CultureInfo.InvariantCulture;

        var stringBuilder = new string[hash.Length];

        for (int a = 0; a < hash.Length; a++)
        {
            stringBuilder[a] = hash[a].ToString(StringResolver.GetString(1596899470), countBuilder);
        }

        return string.Concat(stringBuilder);
    }

    /// <summary>
    ///     Ruft eine Zeichenkette mit der SHA-256-Pr?fsumme der gespeicherten Zeichenfolge ab, codiert mit der Codepage <see cref="Encoding.Default"/>.
    /// </summary>
    /// <remarks>
    ///     <para>
    ///         <see cref="ToSha256Hex(string)"/> entspricht <c>this.ToSha256HexWithEncoding(Encoding.Default)</c>
    ///     </para>
    /// </remarks>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <returns>
    ///     Eine Zeichenkette mit der SHA-256-Pr?fsumme der Zeichenfolge <paramref name="this"/>.
    /// </returns>
    public static string ToSha256Hex(this string @this)
    {
        return @this.ToSha256HexWithEncoding(Encoding.Default);
    }

    /// <summary>
    ///     Ruft eine Zeichenkette mit der SHA-256-Pr?fsumme der gespeicherten Zeichenfolge ab, codiert mit der angegebenen Codepage.
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <param name="encoding">Ein Codierungsformat.</param>
    /// <returns>
    ///     Eine Zeichenkette mit der SHA-256-Pr?fsumme der Zeichenfolge <paramref name="this"/>.
    /// </returns>
    /// <exception cref="ArgumentNullException">
    ///     <para>
    ///         <paramref name="this"/> ist <c>null</c>.
    ///     </para>
    ///     <para>
    ///         -Oder-
    ///     </para>
    ///     <para>
    ///         <paramref name="encoding"/> ist <c>null</c>.
    ///     </para>
    /// </exception>
    public static string ToSha256HexWithEncoding(this string @this, Encoding encoding)
    {
        ArgumentGuard.ValidateNotNull(@this, StringResolver.GetString(1596913034), false);
        ArgumentGuard.ValidateNotNull(encoding, StringResolver.GetString(1596899709), false);

        byte[] hash = null;

        using (var sha256 = System.Security.Cryptography.SHA256.Create())
        {
            // Same scheme as the MD5 variant; a SHA-256 digest is 32 bytes long.
            hash = sha256.ComputeHash(@this.ToBytesWithEncoding(encoding));
        }

        var countBuilder = CultureInfo.InvariantCulture;

        var stringBuilder = new string[hash.Length];

        for (int a = 0; a < hash.Length; a++)
        {
            stringBuilder[a] = hash[a].ToString(StringResolver.GetString(1596899470), countBuilder);
        }

        return string.Concat(stringBuilder);
    }

    /// <summary>
    ///     Entfernt führende und nachfolgende Leerzeichen; liefert für <c>null</c> einen leeren String.
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <returns>
    ///      <see cref="string.Empty"/>, wenn der Parameter <paramref name="this"/> <c>null</c> ist; ansonsten die gekürzte Zeichenfolge.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough()]
    public static string TrimOrEmpty(this string @this)
    {
        if (@this == null)
        {
            return string.Empty;
        }

        // Trim removes all Unicode white space, including tabs and line breaks, not only spaces.
        return @this.Trim();
    }

    /// <summary>
    ///     Entfernt führende und nachfolgende Leerzeichen; liefert <c>null</c>, wenn danach keine Zeichen bleiben.
    /// </summary>
    /// <param name="this">Diese Methode erweitert die <see cref="string"/> Klasse.</param>
    /// <returns>
    ///      Die gekürzte Zeichenfolge, wenn sie Zeichen enthält; ansonsten <c>null</c>.
    /// </returns>
    [System.Diagnostics.DebuggerStepThrough()]
    public static string TrimOrNull(this string @this)
    {
        // This early return only skips the Trim call; empty input would also give null further
        // down.
        if (@this == null
            || @this.Length == 0)
        {
            return null;
        }

        @this = @this.Trim();

        // Input made only of white space also yields null.
        if (@this.Length == 0)
        {
            return null;
        }

        return @this;
    }
}
