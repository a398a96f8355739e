/*
 * Accepts TCP clients on a port or endpoint, caps how many are active at once, runs a timed
 * handshake on each, and passes the resulting session to configurable handlers. Start creates a
 * ListenerState and runs an accept loop on the thread pool. Each accepted socket goes to
 * HandleSocketAsync, which wraps the socket in streams, lets the connection handler replace the
 * stream, reads a challenge through a PacketStream, and then lets the session handler accept or
 * reject the client. The client list and both counters live in ListenerState and change only under
 * _syncRoot. StopAsync cancels the loop, and ShutdownAsync drains the pending work, releases the
 * remaining connections and clears the state, so Start can run again until the server is disposed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

internal sealed class TcpServer : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly object _syncRoot;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly int _serverPort;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly IPEndPoint _localEndPoint;
    /// <summary>
    /// The volatile settings below are read without the lock. Each connection reads them once when
    /// its handshake begins, so a later change only affects clients accepted afterwards.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private volatile int _receiveBufferSize;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private volatile int _timeout;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private volatile int _maxConnections;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private volatile RetryOptions _errorHandler;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _started;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool _disposed;
    /// <summary>
    /// Holds the state of the current run; it is null before Start and again after ShutdownAsync
    /// completes.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ListenerState _server;
    /// <summary>
    /// Stays a completed task until the first stop. After that it is the last shutdown task, so
    /// repeated StopAsync calls get the same task.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Task _whenServerStopped;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int _lastClientId;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AsyncSessionHandler _connectionHandler;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AsyncMessageHandler _sessionHandler;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AsyncEventHandler<SocketConnection> _connections;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AsyncDataHandler<SocketConnection> _pendingConnections;
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private AsyncErrorHandler<SocketConnection> _closedConnections;

    public TcpServer(int port) : this()
    {
        // Port 0 is allowed; the bound port is then read back through LocalEndpoint after Start.
        ArgumentGuard.ValidateInRange<int>(port, nameof(port), 0, UInt16.MaxValue);

        _serverPort = port;
    }

    public TcpServer(IPEndPoint localEndPoint) : this()
    {
        ArgumentGuard.ValidateNotNull((object)localEndPoint, nameof(localEndPoint), false);

        _localEndPoint = localEndPoint;
    }

    private TcpServer()
    {
        _syncRoot = new object();
        _whenServerStopped = Task.CompletedTask;
        _receiveBufferSize = 8192;
        _timeout = 10000;
        _maxConnections = 100000;
        _lastClientId = 1;
    }

    public int GetBufferSize()
    {
        return _receiveBufferSize;
    }

    public void SetBufferSize(int value)
    {
        SizeValidator.ValidateBufferSize(value, nameof(value));

        _receiveBufferSize = value;
    }

    public int GetTimeout()
    {
        return _timeout;
    }

    public void SetTimeout(int value)
    {
        // Value is in milliseconds. -1 disables the handshake deadline, and 0 or more sets the
        // deadline.
        ArgumentGuard.ValidateInRange<int>(value, nameof(value), -1, Int32.MaxValue);

        _timeout = value;
    }

    public int GetMaxConnections()
    {
        return _maxConnections;
    }

    public void SetMaxConnections(int value)
    {
        // At least one connection must be allowed, otherwise every accepted socket would be closed
        // at once.
        ArgumentGuard.ValidateInRange<int>(value, nameof(value), 1, Int32.MaxValue);

        _maxConnections = value;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public RetryOptions ErrorHandler { get { return _errorHandler; } set { _errorHandler = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public AsyncSessionHandler ConnectionHandler { get { return _connectionHandler; } set { _connectionHandler = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public AsyncMessageHandler SessionHandler { get { return _sessionHandler; } set { _sessionHandler = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public AsyncEventHandler<SocketConnection> Connections { get { return _connections; } set { _connections = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public AsyncDataHandler<SocketConnection> PendingConnections { get { return _pendingConnections; } set { _pendingConnections = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public AsyncErrorHandler<SocketConnection> ClosedConnections { get { return _closedConnections; } set { _closedConnections = value; } }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public IPEndPoint LocalEndpoint
    {
        get
        {
            lock (_syncRoot)
            {
                // Returns the endpoint captured right after the listener started, so a port chosen
                // by the system is visible here. It is null while the server is stopped.
                return _started ? _server.GetBoundEndpoint() : null;
            }
        }
    }

    public IReadOnlyList<SocketConnection> GetConnections()
    {
        lock (_syncRoot)
        {
            // Returns a copy taken under the lock, so callers can enumerate it while connections
            // are added or removed.
            return _server?.GetConnectionList().ToArray() ?? Array.Empty<SocketConnection>();
        }
    }

    internal object GetSyncRoot()
    {
        return _syncRoot;
    }

    /// <summary>
    /// Disposes the gateway before the stream it wraps. Exceptions that pass
    /// ExceptionFilters.FailFastIfOutOfMemory are swallowed, so the socket is always closed
    /// afterwards.
    /// </summary>
    private static async ValueTask DisposeClientAsync(Socket socket, PacketStream gateway, Stream stream)
    {
        try
        {
            if (gateway != null)
            {
                await gateway.DisposeAsync().ConfigureAwait(false);
            }

            stream?.Dispose();
        }
        catch (Exception exception) when (ExceptionFilters.FailFastIfOutOfMemory(exception))
        {
        }

        SocketCloser.Close(socket, true);
    }

    [SuppressMessage("Maintainability", "CA1508:Avoid dead conditional code", Justification = "<Pending>")]
    [SuppressMessage("Reliability", "CA2000:Dispose objects before losing scope", Justification = "<Pending>")]
    [SuppressMessage("Reliability", "CA2008:Do not create tasks without passing a TaskScheduler", Justification = "<Pending>")]
    public void Start()
    {
        try
        {
            Sink.Consume(this);

            lock (_syncRoot)
            {
                if (_disposed)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }

                // Checking _server as well as _started rejects a restart while a previous shutdown
                // has not yet cleared its state.
                if (_started || _server != null)
                {
                    throw new InvalidOperationException(GetType().ToString() + " has been started");
                }

                TcpListener listener = _localEndPoint != null ? new TcpListener(_localEndPoint) : TcpListener.Create(_serverPort);
                try
                {
                    listener.Start();
                }
                catch
                {
                    // Stopping the listener after a failed start releases the socket before the
                    // exception propagates.
                    listener.Stop();
                    throw;
                }

                var server = new ListenerState(listener, (IPEndPoint)listener.LocalEndpoint);
                // The loop task is stored before _server is published, so ShutdownAsync can always
                // await it.
                server.SetLoopTask(AsyncHelper.StartOnThreadPool(() => AcceptClientsAsync(server)));

                _server = server;
                _started = true;
            }
        }
        catch (Exception exception) when (ExceptionFilters.FailFastIfOutOfMemory(exception))
        {
            throw;
        }
    }

    public Task StopAsync()
    {
        try
        {
            ListenerState server;
            lock (_syncRoot)
            {
                // Calls after the first stop, or before any start, return the existing task
                // instead of starting a second shutdown.
                if (!_started)
                {
                    return _whenServerStopped;
                }

                _started = false;

                server = _server;
                // Marks the state under the lock, so a handshake that finishes after this point
                // does not run its session.
                server.SetStopping(true);

                _whenServerStopped = Task.Run(() => ShutdownAsync(server));
            }

            // Cancels outside the lock. The registered listener.Stop callback and any handler
            // token callbacks then run without _syncRoot held.
            CancellationExtensions.CancelQuietly(server.GetCancelSource());

            return _whenServerStopped;
        }
        catch (Exception exception) when (ExceptionFilters.FailFastIfOutOfMemory(exception))
        {
            throw;
        }
    }

    public void Dispose()
    {
        lock (_syncRoot)
        {
            // Setting the flag first makes any later Start throw ObjectDisposedException. The stop
            // below then blocks until the shutdown completes.
            _disposed = true;
        }

        StopAsync().GetAwaiter().GetResult();
    }

    public async ValueTask DisposeAsync()
    {
        lock (_syncRoot)
        {
            _disposed = true;
        }

        await StopAsync().ConfigureAwait(false);
    }

    /// <summary>
    /// Does no locking of its own. Ids run from 1 to 65535 and then wrap: if _lastClientId is
    /// 65535, the call returns 65535 and stores 1.
    /// </summary>
    internal int NextConnectionId()
    {
        int clientId = _lastClientId;
        _lastClientId = clientId >= UInt16.MaxValue ? 1 : clientId + 1;

        return clientId;
    }

    internal void CloseConnection(SocketConnection connection)
    {
        ListenerState server = connection.Options();
        lock (_syncRoot)
        {
            // Removal from the list decides which caller releases the connection, so a second
            // close or the shutdown snapshot cannot release it twice.
            if (!server.GetConnectionList().Remove(connection))
            {
                return;
            }

            // Counts the release as pending work, so ShutdownAsync waits for it before finishing.
            server.SetPendingCount(server.GetPendingCount() + 1);
        }

        AsyncHelper.StartOnThreadPool(async () =>
        {
            try
            {
                await ReleaseConnectionAsync(server, connection).ConfigureAwait(false);
            }
            finally
            {
                DecrementConnectionCount(server);
            }
        });
    }

    /// <summary>
    /// Waits for the accept loop so no new socket arrives, then stops the listener. It waits for
    /// in-flight handshakes and releases, snapshots and clears the client list under the lock, and
    /// releases every client. A second wait covers releases started by CloseConnection during this
    /// time. Only then is the state torn down.
    /// </summary>
    private async Task ShutdownAsync(ListenerState server)
    {
        await server.GetLoopTask().ConfigureAwait(false);
        server.GetListener().Stop();
        await WaitForAllClientsAsync(server).ConfigureAwait(false);

        SocketConnection[] clients;
        lock (_syncRoot)
        {
            clients = server.GetConnectionList().ToArray();
            server.GetConnectionList().Clear();
        }

        var tasks = new Task[clients.Length];
        for (int i = 0; i < clients.Length; i++)
        {
            tasks[i] = ReleaseConnectionAsync(server, clients[i]);
        }

        await Task.WhenAll(tasks).ConfigureAwait(false);
        await WaitForAllClientsAsync(server).ConfigureAwait(false);

        lock (_syncRoot)
        {
            server.GetCancelSource().Dispose();
            // Clearing _server lets Start run again.
            _server = null;
        }
    }

    private async Task AcceptClientsAsync(ListenerState server)
    {
        CancellationToken cancellationToken = server.GetCancelSource().Token;
        // Stopping the listener on cancellation makes a pending AcceptSocketAsync fail, which ends
        // the loop through the first catch.
        using (cancellationToken.Register(server.GetListener().Stop))
        {
            while (true)
            {
                Socket socket;
                try
                {
                    socket = await server.GetListener().AcceptSocketAsync().ConfigureAwait(false);
                }
                catch (Exception exception) when (ExceptionFilters.FailFastIfOutOfMemory(exception) && cancellationToken.IsCancellationRequested)
                {
                    break;
                }
                catch (SocketException)
                {
                    continue;
                }

                bool allowed;
                lock (_syncRoot)
                {
                    // The active count includes handshakes in progress and live sessions. With the
                    // default cap of 100000, the 100001st concurrent socket is closed unanswered.
                    allowed = server.GetActiveCount() < _maxConnections;
                    if (allowed)
                    {
                        server.SetActiveCount(server.GetActiveCount() + 1);
                        // Pending counts this handshake until DecrementConnectionCount runs in
                        // HandleSocketAsync's finally block.
                        server.SetPendingCount(server.GetPendingCount() + 1);
                    }
                }

                if (!allowed)
                {
                    SocketCloser.Close(socket, true);

                    continue;
                }

                AsyncHelper.StartOnThreadPool(() => HandleSocketAsync(server, socket));
            }
        }
    }

    [SuppressMessage("Design", "MA0051:Method is too long", Justification = "<Pending>")]
    private async Task HandleSocketAsync(ListenerState server, Socket socket)
    {
        Stream stream = null;
        PacketStream gateway = null;
        SocketConnection client = null;
        try
        {
            bool failed = false;
            try
            {
                SocketConfigurer.ConfigureSocket(socket, _errorHandler, false);

                var remoteEndPoint = (IPEndPoint)socket.RemoteEndPoint;

                // The NetworkStream does not own the socket. The SocketStream wrapper ties the
                // stream to the socket for the layers above it.
                stream = new NetworkStream(socket, false);
                stream = new SocketStream(stream, socket);

                int receiveBufferSize = _receiveBufferSize;
                int timeout = _timeout;

                ChallengeResult challenge;
                // With a timeout of -1 there is no deadline, and only the server's token applies.
                // With the default of 10000, the connection handler plus the first receive are
                // cancelled after 10 seconds or on stop, whichever comes first.
                using (CancellationTokenSource connectCts = timeout == -1 ? null : new CancellationTokenSource(timeout))
                using (CancellationTokenSource linkedCts = connectCts == null ? null : CancellationTokenSource.CreateLinkedTokenSource(server.GetCancelSource().Token, connectCts.Token))
                {
                    CancellationToken cancellationToken = linkedCts?.Token ?? server.GetCancelSource().Token;

                    // Handlers are read once into locals, so a concurrent property change cannot
                    // make the null check and the call see different values.
                    AsyncSessionHandler connectionHandler = _connectionHandler;
                    if (connectionHandler != null)
                    {
                        Stream frozenStream = stream;

                        var connectionArgs = new ConnectionEventArgs(socket, remoteEndPoint, stream);
                        try
                        {
                            await connectionHandler.Invoke(connectionArgs, cancellationToken).ConfigureAwait(false);
                        }
                        finally
                        {
                            // Takes the stream back even when the handler throws, so the stream
                            // the handler left behind is the one disposed later.
                            stream = connectionArgs.TakeStream();
                        }

                        if (!ReferenceEquals(stream, frozenStream))
                        {
                            // A stream substituted by the handler is wrapped again, so the layers
                            // above still see a SocketStream bound to this socket.
                            stream = new SocketStream(stream, socket);
                        }
                    }

                    gateway = new PacketStream(stream, receiveBufferSize, false);
                    challenge = await gateway.ReceiveAsync(cancellationToken).ConfigureAwait(false);
                }

                var clientArgs = new ClientConnectedEventArgs(this, server, socket, gateway, receiveBufferSize, remoteEndPoint, challenge);
                try
                {
                    AsyncMessageHandler sessionHandler = _sessionHandler;
                    if (sessionHandler != null)
                    {
                        // The session handler gets only the server's token; the handshake deadline
                        // no longer applies to it.
                        await sessionHandler.Invoke(clientArgs, server.GetCancelSource().Token).ConfigureAwait(false);
                    }
                    else
                    {
                        // With no session handler, every client that completes the handshake is
                        // accepted.
                        clientArgs.Accept();
                    }
                }
                finally
                {
                    // Taken in a finally block, so a session created before the handler threw is
                    // still cleaned up below.
                    client = clientArgs.TakeSession();
                }

                if (client != null)
                {
                    bool running;
                    lock (_syncRoot)
                    {
                        // A session produced while the server is stopping is not run; it is left
                        // to be released on shutdown.
                        running = !server.IsStopping();
                    }

                    if (running)
                    {
                        client.ExecuteSafely();
                    }

                    // Returns without lowering the active count, since the session now holds that
                    // slot until ReleaseConnectionAsync runs.
                    return;
                }
            }
            catch (Exception exception) when (ExceptionFilters.FailFastIfOutOfMemory(exception))
            {
                failed = true;
            }

            if (failed && client != null)
            {
                bool removed;
                lock (_syncRoot)
                {
                    // The session is released only if it is still in the list; otherwise
                    // CloseConnection or shutdown has already taken it.
                    removed = server.GetConnectionList().Remove(client);
                }

                if (removed)
                {
                    await ReleaseConnectionAsync(server, client).ConfigureAwait(false);
                }

                return;
            }

            // Reached when the handler rejected the client, or when the setup failed before any
            // session existed.
            await DisposeClientAsync(socket, gateway, stream).ConfigureAwait(false);

            lock (_syncRoot)
            {
                server.SetActiveCount(server.GetActiveCount() - 1);
            }
        }
        finally
        {
            DecrementConnectionCount(server);
        }
    }

    /// <summary>
    /// Stops and disposes the session, swallowing filtered failures. The finally block always frees
    /// the active slot, so the cap recovers even when a stop fails.
    /// </summary>
    private async Task ReleaseConnectionAsync(ListenerState server, SocketConnection client)
    {
        try
        {
            try
            {
                try
                {
                    await client.StopAsync().ConfigureAwait(false);
                }
                finally
                {
                    client.Dispose();
                }
            }
            catch (Exception exception) when (ExceptionFilters.FailFastIfOutOfMemory(exception))
            {
            }
        }
        finally
        {
            lock (_syncRoot)
            {
                server.SetActiveCount(server.GetActiveCount() - 1);
            }
        }
    }

    /// <summary>
    /// The signal is created lazily and shared by all waiters. RunContinuationsAsynchronously keeps
    /// awaiting code from running inside DecrementConnectionCount on the thread that completes it.
    /// </summary>
    private Task WaitForAllClientsAsync(ListenerState entry)
    {
        lock (_syncRoot)
        {
            if (entry.GetPendingCount() == 0)
            {
                return Task.CompletedTask;
            }

            if (entry.DrainSignal == null)
            {
                entry.DrainSignal = new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);
            }

            return entry.DrainSignal.Task;
        }
    }

    private void DecrementConnectionCount(ListenerState entry)
    {
        TaskCompletionSource<object> source = null;
        lock (_syncRoot)
        {
            entry.SetPendingCount(entry.GetPendingCount() - 1);
            if (entry.GetPendingCount() == 0)
            {
                // The signal is detached under the lock and completed outside it, so continuations
                // never run while _syncRoot is held.
                source = entry.DrainSignal;
                entry.DrainSignal = null;
            }
        }

        source?.TrySetResult(null);
    }

    #region Nested type: ListenerState

    /// <summary>
    /// State of one run, from Start until ShutdownAsync. The list, the counters and DrainSignal are
    /// read and written under the server's _syncRoot.
    /// </summary>
    internal sealed class ListenerState
    {
        private readonly TcpListener _listener;
        private readonly IPEndPoint _localEndPoint;
        private readonly CancellationTokenSource _cts;
        private readonly List<SocketConnection> _clients;
        private Task _task;
        private bool _stopped;
        /// <summary>
        /// Active count: connections that hold a slot against the cap, from accept until rejection
        /// or release.
        /// </summary>
        private int _acceptedConnections;
        /// <summary>
        /// Pending count: handshakes and releases still running. ShutdownAsync waits until this
        /// reaches zero.
        /// </summary>
        private int _connections;
        /// <summary>
        /// Completed and cleared when the pending count reaches zero; it stays null while nobody is
        /// waiting.
        /// </summary>
        private TaskCompletionSource<object> _whenAllClientsClosed;

        public ListenerState(TcpListener listener, IPEndPoint endPoint)
        {
            _listener = listener;
            _localEndPoint = endPoint;
            _cts = new CancellationTokenSource();
            _clients = new List<SocketConnection>();
            // Starts with a completed task, so the loop task is never null before SetLoopTask is
            // called from Start.
            SetLoopTask(Task.CompletedTask);
        }

        public TcpListener GetListener()
        {
            return _listener;
        }

        public IPEndPoint GetBoundEndpoint()
        {
            return _localEndPoint;
        }

        public CancellationTokenSource GetCancelSource()
        {
            return _cts;
        }

        public List<SocketConnection> GetConnectionList()
        {
            return _clients;
        }

        public Task GetLoopTask()
        {
            return _task;
        }

        public void SetLoopTask(Task value)
        {
            _task = value;
        }

        public bool IsStopping()
        {
            return _stopped;
        }

        public void SetStopping(bool value)
        {
            _stopped = value;
        }

        public int GetActiveCount()
        {
            return _acceptedConnections;
        }

        public void SetActiveCount(int value)
        {
            _acceptedConnections = value;
        }

        public int GetPendingCount()
        {
            return _connections;
        }

        public void SetPendingCount(int value)
        {
            _connections = value;
        }

        public TaskCompletionSource<object> DrainSignal { get { return _whenAllClientsClosed; } set { _whenAllClientsClosed = value; } }
    }

    #endregion
}
