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
    /// <summary>
    /// The private constructor prevents instances. All state is static and shared by every thread.
    /// </summary>
    private SessionState()
    { }

    /// <summary>
    /// The nullable fields start as null and the flag starts as false until set.
    /// </summary>
    private static DateTime? __dt;
    private static Int32? __et;
    private static String __nom;
    private static Boolean __rel;

    public static DateTime? GetStartTime()
    {
        return SessionState.__dt;
    }

    /// <summary>
    /// The setters are private, so values can change only from inside this class.
    /// </summary>
    private static void SetStartTime(DateTime? value)
    {
        SessionState.__dt = value;
    }

    public static Int32? GetLimit()
    {
        return SessionState.__et;
    }

    private static void SetLimit(Int32? value)
    {
        SessionState.__et = value;
    }

    public static String GetLabel()
    {
        return SessionState.__nom;
    }

    private static void SetLabel(String value)
    {
        SessionState.__nom = value;
    }

    public static Boolean GetEnabled()
    {
        return SessionState.__rel;
    }

    private static void SetEnabled(Boolean value)
    {
        SessionState.__rel = value;
    }
}
