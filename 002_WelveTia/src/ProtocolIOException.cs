/*
 * I/O exception for protocol failures that carries an ErrorCode and, for error responses, a detail
 * byte. When no message is given, one is chosen from the code.
 */
using System;
using System.Diagnostics;
using System.IO;

internal sealed class ProtocolIOException : IOException
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly ErrorCode code;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly byte? detail;

    public ProtocolIOException(ErrorCode code, string message = null, Exception innerException = null)
        : base(message ?? GetDefaultMessage(code), innerException)
    {
        this.code = code;
    }

    /// <summary>
    /// Always classed as ErrorResponse. Only this constructor sets a detail, so Detail is null for
    /// every other instance.
    /// </summary>
    internal ProtocolIOException(string message, byte detail)
        : this(global::ErrorCode.ErrorResponse, message)
    {
        this.detail = detail;
    }

    public ErrorCode ErrorCode()
    {
        return code;
    }

    public byte? Detail()
    {
        return detail;
    }

    private static string GetDefaultMessage(ErrorCode code)
    {
        // Each known code maps to its own text, and any other code falls back to a general one.
        return code switch
        {
            global::ErrorCode.ConnectionClosed => StringTable.GetString(1156715719),
            global::ErrorCode.ErrorResponse => StringTable.GetString(1156715672),
            global::ErrorCode.InvalidResponse => StringTable.GetString(1156715688),
            global::ErrorCode.Timeout => StringTable.GetString(1156715631),
            global::ErrorCode.Unsupported => StringTable.GetString(1156715562),
            _ => StringTable.GetString(1156717462),
        };
    }
}
