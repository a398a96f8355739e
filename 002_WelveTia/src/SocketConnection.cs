/*
 * Server side of an accepted TCP connection, built on MessageSender and bound to the owning
 * TcpServer, its listener state, the remote end point and a handler. Starting is gated: OnStarting
 * throws unless ExecuteSafely has raised the connected flag around its call to Start. The socket
 * field is shared by the shutdown, error and dispose paths, and each of them first swaps it to
 * null atomically, so only the first one closes it. On error the connection also asks the server
 * to drop it through CloseConnection.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Connection accepted by the TCP server.
/// </summary>
internal sealed class SocketConnection : MessageSender
{
    /// <summary>
    /// Owning server (for release call).
    /// </summary>
    private readonly TcpServer manager;

    /// <summary>
    /// Listener options of the owning server.
    /// </summary>
    private readonly TcpServer.ListenerState handle;

    /// <summary>
    /// Remote end point of the connection.
    /// </summary>
    private readonly IPEndPoint endpoint;

    /// <summary>
    /// Associated handler.
    /// </summary>
    private readonly ChallengeResult handler;

    /// <summary>
    /// Buffer size.
    /// </summary>
    private readonly int bufferSize;

    /// <summary>
    /// TCP socket.
    /// </summary>
    private Socket socket;

    /// <summary>
    /// Set while the connection is being started.
    /// </summary>
    private volatile bool connected;

    /// <summary>
    /// Gets owning server.
    /// </summary>
    /// <returns>Server.</returns>
    public TcpServer Server()
    {
        return this.manager;
    }

    /// <summary>
    /// Gets remote end point.
    /// </summary>
    /// <returns>Remote end point.</returns>
    public IPEndPoint RemoteEndPoint()
    {
        return this.endpoint;
    }

    /// <summary>
    /// Gets associated handler.
    /// </summary>
    /// <returns>Handler.</returns>
    public ChallengeResult Handler()
    {
        return this.handler;
    }

    /// <summary>
    /// Gets buffer size.
    /// </summary>
    /// <returns>Buffer size.</returns>
    public int BufferSize()
    {
        return this.bufferSize;
    }

    /// <summary>
    /// Gets listener options.
    /// </summary>
    /// <returns>Listener options.</returns>
    internal TcpServer.ListenerState Options()
    {
        return this.handle;
    }

    /// <summary>
    /// Starts the connection while marking it as allowed to start.
    /// </summary>
    internal void ExecuteSafely()
    {
        // OnStarting allows a start only while this flag is true, so the flag is raised just for
        // the span of this Start call.
        this.connected = true;
        try
        {
            this.Start();
        }
        finally
        {
            // Cleared in finally, so the flag is false again even when Start throws, and later
            // starts outside this method are refused.
            this.connected = false;
        }
    }

    /// <summary>
    /// Release all the resources used.
    /// </summary>
    /// <param name="disposing">Should managed resources be freed.</param>
    protected override void ReleaseResources(bool disposing)
    {
        // Base cleanup runs first; the socket is closed and disposed only on the managed path
        // where disposing is true.
        base.ReleaseResources(disposing);
        if (disposing)
        {
            this.Disconnect(true);
        }
    }

    /// <summary>
    /// Shuts down the connection and closes the socket.
    /// </summary>
    /// <returns>ValueTask for async callers.</returns>
    protected override async ValueTask ShutdownAsync()
    {
        // The base shutdown finishes before the socket is closed, so the socket is still open
        // while that shutdown runs.
        await base.ShutdownAsync().ConfigureAwait(false);
        this.Disconnect(true);
    }

    /// <summary>
    /// Make sure the connection is started only through <see cref="ExecuteSafely"/>.
    /// </summary>
    private protected override void OnStarting()
    {
        if (!this.connected)
        {
            throw new InvalidOperationException(nameof(SocketConnection) + ": Not connected");
        }
    }

    /// <summary>
    /// Closes the socket and releases the connection at the server.
    /// </summary>
    /// <param name="exception">Exception which caused the close, if any.</param>
    /// <returns>ValueTask for async callers.</returns>
    private protected override ValueTask OnError(Exception exception)
    {
        // The socket is disposed only when an exception caused the close; a null exception closes
        // it without disposing. The server is told to release this connection in both cases.
        this.Disconnect(exception != null);
        this.manager.CloseConnection(this);
        return default(ValueTask);
    }

    /// <summary>
    /// This call just shuts down socket send capability internal TCP socket state.
    /// </summary>
    /// <param name="token">Cancellation token.</param>
    /// <returns>ValueTask for async callers.</returns>
    private protected override ValueTask InitializeAsync(CancellationToken token)
    {
        // A volatile read, because Disconnect may set the field to null from another thread; in
        // that case nothing happens. Only sending is shut down, so the peer sees end of stream
        // while receiving stays possible.
        Volatile.Read(ref this.socket)?.Shutdown(SocketShutdown.Send);
        return default(ValueTask);
    }

    /// <summary>
    /// Internal disconnect calls. Close socket and clean resources.
    /// </summary>
    /// <param name="dispose">Should Dispose internal resources.</param>
    private void Disconnect(bool dispose)
    {
        // no more reads, writes, disposes
        Socket action = Interlocked.Exchange(ref this.socket, null);

        // Exchange takes the socket and leaves null in one step, so when dispose, shutdown and
        // error run at the same time, only one caller gets the socket and closes it, and the
        // others see null.
        if (action != null)
        {
            SocketCloser.Close(action, dispose);
        }
    }
}
