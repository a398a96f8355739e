/*
 * Event data for a new connection. The socket and remote end point are fixed at construction.
 * Handlers may replace the stream until the owner claims it. A lock guards both the stream and a
 * taken flag, so once TakeStream has run, any later SetStream throws InvalidOperationException.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;

internal sealed class ConnectionEventArgs : EventArgs
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object syncRoot;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Stream stream;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool streamTaken;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly Socket socket;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IPEndPoint endPoint;

    internal ConnectionEventArgs(Socket socket, IPEndPoint endPoint, Stream stream)
    {
        syncRoot = new object();
        this.socket = socket;
        this.endPoint = endPoint;
        this.stream = stream;
    }

    public Socket GetSocket()
    {
        return socket;
    }

    public IPEndPoint GetEndPoint()
    {
        return endPoint;
    }

    public Stream GetStream()
    {
        lock (syncRoot)
        {
            return stream;
        }
    }

    public void SetStream(Stream value)
    {
        // Null is rejected before the lock is taken, so this method never stores a null stream.
        global::ArgumentGuard.ValidateNotNull(value, StringTable.GetString(1156718909), false);
        lock (syncRoot)
        {
            if (streamTaken)
            {
                throw new InvalidOperationException(StringTable.GetString(1156714725));
            }
            stream = value;
        }
    }

    internal Stream TakeStream()
    {
        lock (syncRoot)
        {
            // The flag is set and the stream read under one lock. A racing SetStream either lands
            // before the take, and its stream is returned, or throws after it.
            streamTaken = true;
            return stream;
        }
    }
}
