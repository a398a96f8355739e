namespace PlcAccess
{
    /// <summary>
    /// Console code page number as ConsoleHost.GetConsoleCodePage reads it from GetOEMCP. No caller
    /// names a member.
    /// </summary>
    internal enum ConsoleCodePage
    {
    }
}
