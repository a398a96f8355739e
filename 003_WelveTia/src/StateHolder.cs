using System;

/// <summary>
/// Holds process-wide static values. The setters are private, so only this class can change them,
/// and the values start as null or false.
/// </summary>
internal sealed class StateHolder
{
    private static DateTime? iTimestamp;
    private static int? iCount;
    private static String iLabel;
    private static Boolean iEnabled;

    private StateHolder() { }

    /// <summary>
    /// Gets the stored date and time.
    /// </summary>
    public static DateTime? GetTimestamp() => StateHolder.iTimestamp;

    private static void SetTimestamp(DateTime? value)
    {
        StateHolder.iTimestamp = value;
    }

    /// <summary>
    /// Gets the stored count.
    /// </summary>
    public static Int32? GetCount() => StateHolder.iCount;

    private static void SetCount(Int32? value)
    {
        StateHolder.iCount = value;
    }

    /// <summary>
    /// Gets the stored label.
    /// </summary>
    public static String GetLabel() => StateHolder.iLabel;

    private static void SetLabel(String value)
    {
        StateHolder.iLabel = value;
    }

    /// <summary>
    /// Gets the stored flag.
    /// </summary>
    public static Boolean GetEnabled() => StateHolder.iEnabled;

    private static void SetEnabled(Boolean value)
    {
        StateHolder.iEnabled = value;
    }
}
