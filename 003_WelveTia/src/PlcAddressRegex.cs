/*
 * Regex subclass whose pattern is built from resolved fragments and chosen by the
 * PlcOperandStandard given to the constructor. BuildPattern runs once, inside the base constructor
 * call, with the options from GetOptions. Both variants share the same area, number, block, bit
 * and suffix fragments and the same block alternatives. They differ only in the first list of
 * alternatives. GetOperand returns the standard the instance was built with.
 */
using System;
using System.Diagnostics;
using System.Text.RegularExpressions;
using WelveTia.Advanced;

[Serializable]
internal sealed class PlcAddressRegex : Regex
{
    /// <summary>
    /// Set only by the public constructor; the serialization constructor doesn't assign it, so a
    /// deserialized instance reports the enum's default value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcOperandStandard standard;
    public PlcAddressRegex(PlcOperandStandard standard) : base(BuildPattern(standard), GetOptions())
    {
        this.standard = standard;
    }
    private PlcAddressRegex(
       System.Runtime.Serialization.SerializationInfo info,
       System.Runtime.Serialization.StreamingContext context) : base(info, context)
    {
    }
    /// <summary>
    /// Static fragments resolved once, when the type is initialized, which happens before any
    /// instance's BuildPattern reads them.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly string SuffixPattern = StringResolver.GetString(1596912420);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly string BitPattern = StringResolver.GetString(1596912436);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly string AreaPattern = StringResolver.GetString(1596912475);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly string NumberPattern = StringResolver.GetString(1596912495);
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly string BlockPattern = StringResolver.GetString(1596912509);

    public PlcOperandStandard GetOperand()
    {
        return this.standard;
    }

    private static RegexOptions GetOptions()
    {
        // IgnorePatternWhitespace makes unescaped whitespace and # comments in the fragments
        // meaningless, so a literal space must be escaped; Singleline lets . match newlines, and
        // Compiled adds its cost at construction.
        return RegexOptions.Compiled | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace | RegexOptions.Singleline;
    }

    private static string BuildPattern(PlcOperandStandard standard)
    {
        // Only the enum's zero value picks this first pattern; every other value, including
        // undefined ones, falls through to the second.
        if (standard == default(PlcOperandStandard))
        {
            // Nine alternatives are joined with one separator. Compared with the second pattern,
            // positions 2, 3, 5 and 9 are the same and positions 1, 4, 6, 7 and 8 differ; the four
            // block alternatives are identical in both.
            return StringResolver.GetString(1596912136) + AreaPattern + StringResolver.GetString(1596912149) + NumberPattern + StringResolver.GetString(1596912182) + NumberPattern + StringResolver.GetString(1596912198) + string.Join(StringResolver.GetString(1596912221), new[]{
            StringResolver.GetString(1596912213),
            StringResolver.GetString(1596912237),
            StringResolver.GetString(1596912228),
            StringResolver.GetString(1596912252),
            StringResolver.GetString(1596912244),
            StringResolver.GetString(1596912012),
            StringResolver.GetString(1596912004),
            StringResolver.GetString(1596912019),
            StringResolver.GetString(1596912042)
                               }) + StringResolver.GetString(1596912034) + BlockPattern + StringResolver.GetString(1596912198) + string.Join(StringResolver.GetString(1596912221), new[]{
            StringResolver.GetString(1596912055),
            StringResolver.GetString(1596912079),
            StringResolver.GetString(1596912071),
            StringResolver.GetString(1596912095)
                               }) + StringResolver.GetString(1596912087) + BitPattern + StringResolver.GetString(1596912100) + SuffixPattern + StringResolver.GetString(1596911880);
        }

        return StringResolver.GetString(1596912136) + AreaPattern + StringResolver.GetString(1596912149) + NumberPattern + StringResolver.GetString(1596912182) + NumberPattern + StringResolver.GetString(1596912198) + string.Join(StringResolver.GetString(1596912221), new[]{
            StringResolver.GetString(1596911902),
            StringResolver.GetString(1596912237),
            StringResolver.GetString(1596912228),
            StringResolver.GetString(1596911894),
            StringResolver.GetString(1596912244),
            StringResolver.GetString(1596911918),
            StringResolver.GetString(1596911910),
            StringResolver.GetString(1596911933),
            StringResolver.GetString(1596912042)
                           }) + StringResolver.GetString(1596912034) + BlockPattern + StringResolver.GetString(1596912198) + string.Join(StringResolver.GetString(1596912221), new[]{
            StringResolver.GetString(1596912055),
            StringResolver.GetString(1596912079),
            StringResolver.GetString(1596912071),
            StringResolver.GetString(1596912095)
                           }) + StringResolver.GetString(1596912087) + BitPattern + StringResolver.GetString(1596912100) + SuffixPattern + StringResolver.GetString(1596911880);
    }
}
