namespace WelveTia.Advanced
{
    using System;

    /// <summary>
    /// Flags: combine levels with bitwise OR; All sets every bit.
    /// </summary>
    [Flags]
    public enum PlcTraceLevel
    {
        Error = 1,

        Warning = 2,

        Information = 4,

        Verbose = 8,

        All = Error | Warning | Information | Verbose
    }
}
