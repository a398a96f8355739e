/*
 * Holds a status made of four values (an ErrorKind code, an exception, a native error number and a
 * TagDescriptor) and raises statusChanged when a setter actually alters one of them. Between
 * BeginInit and the matching EndInit, setters write into pending copies instead, so several values
 * can be staged and then applied together with a single notification. The Pending getters,
 * BuildResult and GetMessage read the staged values while a batch holds any, while the public
 * getters keep returning committed ones. GetResult caches a PlcException built from the committed
 * values until the next change clears it, and GetDescription turns codes into text through
 * StringResolver.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Net.Sockets;
using System.Threading;

internal sealed class StatusTracker : IStatusHolder, ISupportInitialize
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ErrorKind code;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcException result;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool hasPending;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int initCount;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool initializing;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Exception error;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ErrorKind pendingCode;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Exception pendingError;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int pendingNativeError;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TagDescriptor pendingEndpoint;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int nativeError;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private DateTime timestamp;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private TagDescriptor endpoint;

    private event EventHandler statusChanged;

    public StatusTracker()
    {
    }

    public void AddStatusChanged(EventHandler handler)
    {
        statusChanged += handler;
    }

    public void RemoveStatusChanged(EventHandler handler)
    {
        statusChanged -= handler;
    }

    public ErrorKind GetCode()
    {
        return code;
    }

    public PlcException GetResult()
    {
        // Built lazily and reused until a change clears the cache.
        if (result == null)
        {
            int socketCode = nativeError;
            Exception exception = error;
            SocketException socketException = exception as SocketException;
            // Reconciles the two error sources: a SocketException with no native code lends its
            // ErrorCode, e.g. nativeError 0 with a SocketException whose ErrorCode is 5 yields
            // code 5.
            if (socketException != null && socketCode == 0)
            {
                socketCode = socketException.ErrorCode;
            }
            else if (socketException == null && socketCode != 0)
            {
                // A native code without a SocketException replaces the stored exception with a new
                // SocketException for that code, so the original non-socket exception is not
                // passed on in this case.
                exception = new SocketException(socketCode);
            }
            result = new PlcException(code, socketCode, exception, endpoint);
        }
        return result;
    }

    public Exception GetError()
    {
        return error;
    }

    public int GetNativeError()
    {
        return nativeError;
    }

    public string Describe()
    {
        string text = GetDescription(code, nativeError, endpoint);
        if (error != null)
        {
            // Appends a resolved separator and the exception's message to the code description.
            text = text + StringResolver.GetString(1496442413) + error.Message;
        }
        return text;
    }

    StatusTracker IStatusHolder.Status
    {
        get { return this; }
    }

    public DateTime GetTimestamp()
    {
        return timestamp;
    }

    public TagDescriptor GetEndpoint()
    {
        return endpoint;
    }

    internal ErrorKind GetPendingCode()
    {
        if (hasPending)
        {
            return pendingCode;
        }
        return code;
    }

    internal void SetCode(ErrorKind value)
    {
        if (initializing)
        {
            // Seeds every pending slot first, so values not set in this batch keep their current
            // values when EndInit copies all four back.
            CapturePending();
            pendingCode = value;
            hasPending = true;
            return;
        }
        // Writing the same value raises no event and keeps the cached result.
        if (code != value)
        {
            code = value;
            MarkChanged();
        }
    }

    /// <summary>
    /// Same reconciliation as GetResult, but never cached and taken from the staged values when a
    /// batch holds any.
    /// </summary>
    internal PlcException BuildResult()
    {
        int socketCode = nativeError;
        Exception exception = error;
        if (hasPending)
        {
            socketCode = pendingNativeError;
            exception = pendingError;
        }
        SocketException socketException = exception as SocketException;
        if (socketException != null && socketCode == 0)
        {
            socketCode = socketException.ErrorCode;
        }
        else if (socketException == null && socketCode != 0)
        {
            exception = new SocketException(socketCode);
        }
        ErrorKind kind = code;
        TagDescriptor tag = endpoint;
        if (hasPending)
        {
            kind = pendingCode;
            tag = pendingEndpoint;
        }
        return new PlcException(kind, socketCode, exception, tag);
    }

    internal Exception GetPendingError()
    {
        if (hasPending)
        {
            return pendingError;
        }
        return error;
    }

    internal void SetError(Exception value)
    {
        if (initializing)
        {
            CapturePending();
            pendingError = value;
            hasPending = true;
            return;
        }
        // Compared by reference, so an equal but distinct exception still counts as a change.
        if (!ReferenceEquals(error, value))
        {
            error = value;
            MarkChanged();
        }
    }

    internal int GetPendingNativeError()
    {
        if (hasPending)
        {
            return pendingNativeError;
        }
        return nativeError;
    }

    internal void SetNativeError(int value)
    {
        if (initializing)
        {
            CapturePending();
            pendingNativeError = value;
            hasPending = true;
            return;
        }
        if (nativeError != value)
        {
            nativeError = value;
            MarkChanged();
        }
    }

    /// <summary>
    /// Like Describe but without the exception message, and using the staged values while a batch
    /// holds any.
    /// </summary>
    internal string GetMessage()
    {
        ErrorKind kind = code;
        int socketCode = nativeError;
        TagDescriptor tag = endpoint;
        if (hasPending)
        {
            kind = pendingCode;
            socketCode = pendingNativeError;
            tag = pendingEndpoint;
        }
        return GetDescription(kind, socketCode, tag);
    }

    internal TagDescriptor GetPendingEndpoint()
    {
        if (hasPending)
        {
            return pendingEndpoint;
        }
        return endpoint;
    }

    internal void SetEndpoint(TagDescriptor value)
    {
        if (initializing)
        {
            CapturePending();
            pendingEndpoint = value;
            hasPending = true;
            return;
        }
        if (!ReferenceEquals(endpoint, value))
        {
            endpoint = value;
            MarkChanged();
        }
    }

    /// <summary>
    /// Convenience overloads default socketCode to 0 and tag to null.
    /// </summary>
    public static string GetDescription(ErrorKind kind)
    {
        return GetDescription(kind, 0);
    }

    public static string GetDescription(ErrorKind kind, int socketCode)
    {
        return GetDescription(kind, socketCode, null);
    }

    public static string GetDescription(ErrorKind kind, int socketCode, TagDescriptor tag)
    {
        // Compares the raw numeric value against a fixed set; a value not matched below falls
        // through to the generic text at the end.
        if (kind == (ErrorKind)(-10))
        {
            return StringResolver.GetString(1496442405);
        }
        if (kind == (ErrorKind)(-21))
        {
            return StringResolver.GetString(1496442473);
        }
        if (kind == (ErrorKind)(-32))
        {
            return StringResolver.GetString(1496442537);
        }
        if (kind == (ErrorKind)(-30))
        {
            return StringResolver.GetString(1496442560);
        }
        if (kind == (ErrorKind)(-34))
        {
            return StringResolver.GetString(1496442117);
        }
        if (kind == (ErrorKind)(-6))
        {
            return StringResolver.GetString(1496442199);
        }
        if (kind == (ErrorKind)(-100))
        {
            return StringResolver.GetString(1496442219);
        }
        if (kind == (ErrorKind)(-5))
        {
            return StringResolver.GetString(1496442296);
        }
        if (kind == (ErrorKind)(-8))
        {
            return StringResolver.GetString(1496442335);
        }
        // Kind 2 is the only case that uses the tag; without one it returns a fixed text instead.
        if (kind == (ErrorKind)2)
        {
            if (tag == null)
            {
                return StringResolver.GetString(1496442354);
            }
            return string.Format(StringResolver.GetString(1496441856), tag.ath(), tag.ati());
        }
        // Kinds 0 and 1 share one description.
        if ((int)kind == 0 || kind == (ErrorKind)1)
        {
            return StringResolver.GetString(1496441930);
        }
        if (kind == (ErrorKind)(-2))
        {
            return StringResolver.GetString(1496442014);
        }
        if (kind == (ErrorKind)(-88))
        {
            return StringResolver.GetString(1496442073);
        }
        if (kind == (ErrorKind)(-20))
        {
            return StringResolver.GetString(1496442096);
        }
        if (kind == (ErrorKind)(-31))
        {
            return StringResolver.GetString(1496443682);
        }
        if (kind == (ErrorKind)(-9))
        {
            return StringResolver.GetString(1496443787);
        }
        if (kind == (ErrorKind)(-3))
        {
            return StringResolver.GetString(1496443856);
        }
        if (kind == (ErrorKind)(-7))
        {
            // The only case that uses socketCode, adding the system message a SocketException
            // gives for that number.
            return string.Format(StringResolver.GetString(1496443398), socketCode, new SocketException(socketCode).Message);
        }
        if (kind == (ErrorKind)(-33))
        {
            return StringResolver.GetString(1496443460);
        }
        if (kind == (ErrorKind)(-1))
        {
            return StringResolver.GetString(1496443537);
        }
        if (kind == (ErrorKind)(-11))
        {
            return StringResolver.GetString(1496443564);
        }
        if (kind == (ErrorKind)(-99))
        {
            return StringResolver.GetString(1496443632);
        }
        // Fallback for unlisted values, e.g. kind -4 matches no branch above and yields the format
        // filled with -4.
        return string.Format(StringResolver.GetString(1496443183), (int)kind);
    }

    void ISupportInitialize.BeginInit()
    {
        // Nested BeginInit calls just raise the count; the flag stays set until the outermost
        // EndInit.
        initializing = true;
        Interlocked.Increment(ref initCount);
    }

    void ISupportInitialize.EndInit()
    {
        // Only the outermost EndInit applies the batch.
        if (Interlocked.Decrement(ref initCount) == 0)
        {
            try
            {
                // If nothing was staged, no event fires and the committed values are left alone.
                if (hasPending)
                {
                    // All four values are copied together, and MarkChanged fires one event even if
                    // every staged value equals the old one.
                    code = pendingCode;
                    error = pendingError;
                    nativeError = pendingNativeError;
                    endpoint = pendingEndpoint;
                    result = null;
                    MarkChanged();
                }
            }
            finally
            {
                // Runs in finally so the batch closes even when a statusChanged handler throws.
                hasPending = false;
                initializing = false;
            }
        }
    }

    public override string ToString()
    {
        if (endpoint != null)
        {
            // Includes the endpoint only when one is set, alongside the numeric code and Describe
            // text.
            return string.Format(StringResolver.GetString(1496443238), (int)code, Describe(), endpoint);
        }
        return string.Format(StringResolver.GetString(1496443327), (int)code, Describe());
    }

    internal StatusTracker Clone()
    {
        // Copies committed and pending values plus the cached result; subscribers, initCount and
        // initializing are not copied, so the new instance starts with none of them.
        return new StatusTracker
        {
            hasPending = hasPending,
            timestamp = timestamp,
            result = result,
            code = code,
            pendingCode = pendingCode,
            error = error,
            pendingError = pendingError,
            nativeError = nativeError,
            pendingNativeError = pendingNativeError,
            endpoint = endpoint,
            pendingEndpoint = pendingEndpoint
        };
    }

    internal void CopyFrom(StatusTracker other)
    {
        // other is checked through ArgumentGuard before any field is read.
        ArgumentGuard.aei(other, StringResolver.GetString(1496441362), false);
        // Overwrites without raising statusChanged and leaves this instance's subscribers and
        // batch counters as they were.
        hasPending = other.hasPending;
        timestamp = other.timestamp;
        result = other.result;
        code = other.code;
        pendingCode = other.pendingCode;
        error = other.error;
        pendingError = other.pendingError;
        nativeError = other.nativeError;
        pendingNativeError = other.pendingNativeError;
        endpoint = other.endpoint;
        pendingEndpoint = other.pendingEndpoint;
    }

    protected void OnStatusChanged(EventArgs e)
    {
        // Invoked synchronously with this instance as sender; with no subscribers nothing happens.
        statusChanged?.Invoke(this, e);
    }

    private void CapturePending()
    {
        // On the first setter of a batch hasPending is still false, so these read the committed
        // values; later setters read the pending ones back unchanged.
        pendingCode = GetPendingCode();
        pendingNativeError = GetPendingNativeError();
        pendingEndpoint = GetPendingEndpoint();
        pendingError = GetPendingError();
    }

    private void MarkChanged()
    {
        // The cache is cleared and the time stamped before the event, so a handler calling
        // GetResult sees the new values.
        result = null;
        timestamp = DateTime.Now;
        OnStatusChanged(EventArgs.Empty);
    }
}
