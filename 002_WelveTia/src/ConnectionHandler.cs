/*
 * Listens on a loopback TCP port until one client completes a handshake, then hands that client's
 * PacketStream to the MessageSender base as its connection. ConnectAsync accepts sockets in a loop
 * and processes each one on a thread-pool task. Each task configures the socket, wraps it in
 * streams, runs the optional protocol handler, receives the challenge and compares its signature
 * and nonce with the expected ones. The first client to pass is recorded under a shared lock and
 * cancels the linked token, which stops the listener; every other client is closed. The method
 * waits for all in-flight tasks before returning.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

#nullable enable

internal sealed class ConnectionHandler : MessageSender
{
    private readonly int port;

    /// <summary>
    /// Null means the client's signature is not checked; the nonce field below works the same way.
    /// </summary>
    private readonly ReadOnlyMemory<byte>? expectedSignature;

    private readonly ReadOnlyMemory<byte>? expectedNonce;

    /// <summary>
    /// Volatile because accept tasks on thread-pool threads read it while SetHandler may replace
    /// it.
    /// </summary>
    private volatile RetryOptions? retryOptions;

    private bool completed;

    /// <summary>
    /// Set only when ConnectAsync returns a connection; OnError and InitializeAsync act on it.
    /// </summary>
    private Socket? socket;

    /// <summary>
    /// Read once per accepted client, so replacing it affects only clients accepted afterwards.
    /// </summary>
    private AsyncSessionHandler? protocolHandler;

    public ConnectionHandler(int port, ReadOnlyMemory<byte>? signature = null, ReadOnlyMemory<byte>? nonce = null)
    {
        PacketStream.yx(8192, 8192, signature, nonce, 1, out int _, out int _, out bool _);
        this.port = port;
        expectedSignature = signature;
        expectedNonce = nonce;
    }

    public RetryOptions? GetHandler()
    {
        return retryOptions;
    }

    public void SetHandler(RetryOptions? options)
    {
        retryOptions = options;
    }

    public AsyncSessionHandler? GetProtocolHandler()
    {
        return protocolHandler;
    }

    public void SetProtocolHandler(AsyncSessionHandler? handler)
    {
        protocolHandler = handler;
    }

    private protected override async ValueTask<FramedStream> ConnectAsync(CancellationToken cancellationToken)
    {
        // Bound to loopback, so only connections from the same machine are accepted.
        var localIpEndPoint = new IPEndPoint(IPAddress.Loopback, port);
        var listener = new TcpListener(localIpEndPoint);
        listener.Start();
        // Linked so that either the caller's token or a successful handshake stops the loop.
        var cancellation = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        var gate = new object();
        PacketStream? connection = null;
        Socket? connectedSocket = null;
        // Counts accept tasks still running and is guarded by gate. The semaphore below is created
        // only if some tasks remain when the loop ends, and the last task to finish releases it.
        long activeCount = 0L;
        SemaphoreSlim? semaphore = null;
        ExceptionDispatchInfo? acceptError = null;
        try
        {
            // Stopping the listener on cancellation makes a pending AcceptSocketAsync fail, which
            // is what unblocks the await.
            using (cancellation.Token.Register(listener.Stop))
            {
                while (!cancellation.IsCancellationRequested)
                {
                    Socket clientSocket;
                    try
                    {
                        clientSocket = await listener.AcceptSocketAsync().ConfigureAwait(false);
                    }
                    catch (Exception ex) when (ex.FailFastIfOutOfMemory())
                    {
                        if (!cancellation.IsCancellationRequested)
                        {
                            acceptError = ExceptionDispatchInfo.Capture(ex);
                            CancellationExtensions.CancelQuietly(cancellation);
                        }
                        break;
                    }

                    // Counted before Task.Run so the count cannot drop to zero while a task is
                    // about to start.
                    lock (gate)
                    {
                        activeCount++;
                    }

                    _ = Task.Run(async () =>
                    {
                        PacketStream? packetStream = null;
                        Stream? stream = null;
                        try
                        {
                            try
                            {
                                SocketConfigurer.ConfigureSocket(clientSocket, retryOptions, false);
                                // ownsSocket false keeps the socket open when the stream is
                                // disposed; the catch closes the socket explicitly.
                                stream = new NetworkStream(clientSocket, ownsSocket: false);
                                stream = new SocketStream(stream, clientSocket);
                                AsyncSessionHandler? handler = GetProtocolHandler();
                                if (handler != null)
                                {
                                    Stream originalStream = stream;
                                    var args = new ConnectionEventArgs(clientSocket, (IPEndPoint)clientSocket.RemoteEndPoint, stream);
                                    try
                                    {
                                        await handler(args, cancellation.Token).ConfigureAwait(false);
                                    }
                                    finally
                                    {
                                        // Taken in a finally so that whichever stream the handler
                                        // left in args is kept, even if the handler threw, and can
                                        // be disposed by the catch.
                                        stream = args.TakeStream();
                                    }

                                    // Reference comparison: only a replaced stream is wrapped
                                    // again with the socket.
                                    if ((object)stream != originalStream)
                                    {
                                        stream = new SocketStream(stream, clientSocket);
                                    }
                                }

                                packetStream = new PacketStream(stream, 8192, false);
                                ChallengeResult result = await packetStream.ReceiveAsync(cancellation.Token).ConfigureAwait(false);

                                if (expectedSignature.HasValue)
                                {
                                    ReadOnlyMemory<byte>? signature = result.GetSignature();
                                    // When a signature is expected, a missing one, or one for
                                    // which mb.ces returns false, rejects the client through the
                                    // catch below.
                                    if (!signature.HasValue || !mb.ces(new ArraySegment<byte>(signature.Value.ToArray()), new ArraySegment<byte>(expectedSignature.Value.ToArray())))
                                    {
                                        throw new InvalidDataException(StringTable.aqh(1156714787));
                                    }
                                }

                                if (expectedNonce.HasValue)
                                {
                                    ReadOnlyMemory<byte>? nonce = result.GetNonce();
                                    if (!nonce.HasValue || !mb.ces(new ArraySegment<byte>(expectedNonce.Value.Span.ToArray()), new ArraySegment<byte>(nonce.Value.ToArray())))
                                    {
                                        throw new InvalidDataException(StringTable.aqh(1156714787));
                                    }
                                }

                                // Once one client has been stored, a later client that also passes
                                // throws here and is closed, so exactly one connection wins.
                                lock (gate)
                                {
                                    if (connection != null)
                                    {
                                        throw new InvalidOperationException();
                                    }
                                    connection = packetStream;
                                    connectedSocket = clientSocket;
                                }
                                CancellationExtensions.CancelQuietly(cancellation);
                            }
                            catch (Exception ex) when (ex.FailFastIfOutOfMemory())
                            {
                                if (packetStream != null)
                                {
                                    await packetStream.DisposeAsync().ConfigureAwait(false);
                                }
                                stream?.Dispose();
                                SocketCloser.Close(clientSocket, true);
                            }
                        }
                        finally
                        {
                            lock (gate)
                            {
                                activeCount--;
                                if (activeCount == 0L && semaphore != null)
                                {
                                    semaphore.Release();
                                }
                            }
                        }
                    });
                }
            }
        }
        finally
        {
            listener.Stop();
        }

        // This block and the task's finally both run under gate. Either all tasks have already
        // finished and no semaphore is needed, or the last one to finish sees the semaphore and
        // releases it exactly once.
        lock (gate)
        {
            completed = true;
            if (activeCount > 0L)
            {
                semaphore = new SemaphoreSlim(0);
            }
        }

        if (semaphore != null)
        {
            // This wait takes no token, so the method does not return until every accepted task
            // has finished.
            await semaphore.WaitAsync().ConfigureAwait(false);
        }

        cancellation.Dispose();

        lock (gate)
        {
            // Without a winning client, a caller that cancelled gets OperationCanceledException;
            // otherwise InvalidOperationException is thrown.
            if (connection == null)
            {
                cancellationToken.ThrowIfCancellationRequested();
                acceptError?.Throw();
                throw new InvalidOperationException();
            }

            socket = connectedSocket;
            return connection;
        }
    }

    private protected override ValueTask OnError(Exception? error)
    {
        if (socket != null)
        {
            // Setting socket to null afterwards makes a second call do nothing; error != null is
            // passed on to SocketCloser.Close.
            SocketCloser.Close(socket, error != null);
            socket = null;
        }
        return default;
    }

    private protected override ValueTask InitializeAsync(CancellationToken cancellationToken)
    {
        // Shuts down only the sending direction of the socket; with no socket stored, this does
        // nothing.
        socket?.Shutdown(SocketShutdown.Send);
        return default;
    }

    private protected override void OnStopped()
    {
    }
}
