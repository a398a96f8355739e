/*
 * Keeps session values in static fields shared by the whole process: a start time, a limit, a
 * label and an enabled flag. Public getters return them as stored, and the setters are private, so
 * only this class can change them.
 */
using System;

/// <summary>
/// Holds static session values.
/// </summary>
/// <remarks>
/// This class uses static members to provide singularity.
/// </remarks>
internal sealed class SessionState
{
    static SessionState()
    { }
    private SessionState()
    { }

    /// <summary>
    /// The nullable fields stay null until set, so callers must treat null as unset; label also
    /// starts null and enabled starts false.
    /// </summary>
    private static DateTime? startTime;
    private static Int32? limit;
    private static String label;
    private static Boolean enabled;

    public static DateTime? GetStartTime()
    {
        return SessionState.startTime;
    }

    private static void SetStartTime(DateTime? value)
    {
        SessionState.startTime = value;
    }

    public static Int32? GetLimit()
    {
        return SessionState.limit;
    }

    private static void SetLimit(Int32? value)
    {
        SessionState.limit = value;
    }

    public static String GetLabel()
    {
        return SessionState.label;
    }

    private static void SetLabel(String value)
    {
        SessionState.label = value;
    }

    public static Boolean GetEnabled()
    {
        return SessionState.enabled;
    }

    private static void SetEnabled(Boolean value)
    {
        SessionState.enabled = value;
    }
}
