/*
 * Regular expression assembled from fixed text pieces, with one of two area lists chosen by
 * whether the NativeStandard passed in is its default value. The pattern comes from a static
 * helper because the base constructor needs it before the instance exists. The chosen standard is
 * kept, so callers can ask which variant they hold.
 */
using System;
using System.Runtime.Serialization;
using System.Text.RegularExpressions;

/// <summary>
/// Address pattern regular expression.
/// </summary>
[Serializable]
internal sealed class PatternRegex2 : Regex
{
    public static readonly string Suffix = "";

    public static readonly string Terminator = "";

    public static readonly string Leading = "";

    public static readonly string Separator = "";

    public static readonly string Body = "";

    /// <summary>
    /// Standard the pattern was built for.
    /// </summary>
    private NativeStandard standard;

    /// <summary>
    /// Initializes a new instance of the <see cref="PatternRegex2"/> class.
    /// </summary>
    /// <param name="standard">Standard to build the pattern for.</param>
    public PatternRegex2(NativeStandard standard)
        : base(BuildPattern(standard), GetOptions())
    {
        this.standard = standard;
    }

    private PatternRegex2(SerializationInfo info, StreamingContext context)
        : base(info, context)
    {
    }

    /// <summary>
    /// Gets the standard the pattern was built for.
    /// </summary>
    /// <returns>Standard.</returns>
    public NativeStandard Mode()
    {
        return this.standard;
    }

    private static RegexOptions GetOptions()
    {
        // Compiled makes construction slower in exchange for faster matching;
        // IgnorePatternWhitespace makes unescaped whitespace in the pieces ignored and lets #
        // start a comment, so a literal space must be escaped.
        return RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace;
    }

    private static string BuildPattern(NativeStandard standard)
    {
        // This is the only point where the variants differ: the default NativeStandard takes the
        // first area list and any other value takes the second.
        string[] areas = standard == default(NativeStandard)
            ? new[] { "", "", "", "", "", "", "", "", "" }
            : new[] { "", "", "", "", "", "", "", "", "" };
        string[] types = { "", "", "", "", "" };

        // The pieces join in this order: Leading, two Separators with text around them, the joined
        // areas, Body, the joined types, Terminator and Suffix.
        return "" + Leading + "" + Separator + "" + Separator + "" + string.Join("", areas)
            + "" + Body + "" + string.Join("", types) + "" + Terminator + "" + Suffix + "";
    }
}
