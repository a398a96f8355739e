/*
 * Accepts TCP connections and turns each into a session. Start opens a listener and runs an accept
 * loop on the thread pool. Each accepted socket counts against the connection limit and goes to
 * HandleClientAsync, which applies socket options, runs the optional ClientHandler hook, and reads
 * the first frame under the receive timeout. It then passes the result to SessionEndHandler, or
 * creates a session itself. Per-run state lives in a ListenerState whose counters and client list
 * this class changes only under syncRoot. Stop2 cancels the run, and StopListenerAsync waits for
 * accepts, handshakes and releases before discarding that state, so Start can run again.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;

namespace PlcAccess
{
    internal sealed class TcpServer : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly object syncRoot;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly int port;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private readonly IPEndPoint endPoint;
        /// <summary>
        /// The four settings are volatile because setters may run on other threads;
        /// HandleClientAsync reads each one once per connection, so a change affects only later
        /// connections.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private volatile Int32 bufferSize;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private volatile Int32 receiveTimeout;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private volatile Int32 maxConnections;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private volatile ConnectionSecurity securityOptions;
        /// <summary>
        /// isRunning, isDisposed and listenerState are read and written only under syncRoot.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Boolean isRunning;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Boolean isDisposed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ListenerState listenerState;
        /// <summary>
        /// Holds the most recent stop, so repeated Stop2 calls return the same task instead of
        /// starting another.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Task stopTask;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private Int32 nextClientId;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private AsyncCompletionHandler clientHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private SessionEndDelegate sessionEndHandler;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private AsyncRequestHandler<IsoTcpConnection> receiveChannel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private ReadQueue<IsoTcpConnection> messageReader;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)] private CloseHandlerChain<IsoTcpConnection> messageWriter;
        public TcpServer(Int32 port)
           : this()
        {
            // Port 0 is accepted, and TcpListener then binds an ephemeral port that LocalEndPoint
            // reports once running.
            Guard2.EnsureInRange<Int32>(port, StringResources.GetString(-1445230827), 0, 65535);
            this.port = port;
        }
        public TcpServer(IPEndPoint endPoint)
           : this()
        {
            Guard2.EnsureNotNull(endPoint, StringResources.GetString(-1445230818), false);
            this.endPoint = endPoint;
        }
        /// <summary>
        /// Defaults: 8192-byte buffer, 10000 ms first-frame timeout, 100000 connections. stopTask
        /// starts completed, so Stop2 before any Start returns a finished task.
        /// </summary>
        private TcpServer()
        {
            this.syncRoot = new Object();
            this.stopTask = Task.CompletedTask;
            this.bufferSize = 8192;
            this.receiveTimeout = 10000;
            this.maxConnections = 100000;
            this.nextClientId = 1;
        }
        public Int32 GetBufferSize() => this.bufferSize;
        public void SetBufferSize(Int32 value)
        {
            BlockSizeValidator.ValidateBlockSize(value, StringResources.GetString(-1445218812));
            this.bufferSize = value;
        }
        public Int32 GetReceiveTimeout() => this.receiveTimeout;
        public void SetReceiveTimeout(Int32 value)
        {
            // -1 is allowed and means no timeout: HandleClientAsync then waits for the first frame
            // only on the server's cancellation token.
            Guard2.EnsureInRange<Int32>(value, StringResources.GetString(-1445218812), -1, Int32.MaxValue);
            this.receiveTimeout = value;
        }
        public Int32 GetMaxConnections() => this.maxConnections;
        public void SetMaxConnections(Int32 value)
        {
            // At least one connection must be allowed, otherwise every accepted socket would be
            // closed at once.
            Guard2.EnsureInRange<Int32>(value, StringResources.GetString(-1445218812), 1, Int32.MaxValue);
            this.maxConnections = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ConnectionSecurity SecurityOptions
        {
            get => this.securityOptions;
            set => this.securityOptions = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AsyncCompletionHandler ClientHandler
        {
            get => this.clientHandler;
            set => this.clientHandler = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public SessionEndDelegate SessionEndHandler
        {
            get => this.sessionEndHandler;
            set => this.sessionEndHandler = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AsyncRequestHandler<IsoTcpConnection> ReceiveChannel
        {
            get => this.receiveChannel;
            set => this.receiveChannel = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ReadQueue<IsoTcpConnection> MessageReader
        {
            get => this.messageReader;
            set => this.messageReader = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public CloseHandlerChain<IsoTcpConnection> MessageWriter
        {
            get => this.messageWriter;
            set => this.messageWriter = value;
        }
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public IPEndPoint LocalEndPoint
        {
            get
            {
                // Returns null whenever the server is not running, including while a stop is still
                // draining.
                lock (this.syncRoot)
                    return this.isRunning ? this.listenerState.GetLocalEndPoint() : null;
            }
        }
        public IReadOnlyList<IsoTcpConnection> GetClients()
        {
            // Returns a copied array, so callers can enumerate it while connections are added or
            // removed.
            lock (this.syncRoot)
                return this.listenerState?.GetClients().ToArray() ?? Array.Empty<IsoTcpConnection>();
        }
        internal Object GetSyncRoot() => this.syncRoot;
        /// <summary>
        /// The connection is disposed before the stream. Failures from either are swallowed, so the
        /// socket is still closed afterwards.
        /// </summary>
        private static async ValueTask CloseClientAsync(Socket socket, Rfc1006Connection connection, Stream stream)
        {
            try
            {
                if (connection != null)
                    await connection.DisposeAsync().ConfigureAwait(false);
                stream?.Dispose();
            }
            catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
            {
            }
            SocketHelper.CloseSocket(socket, true);
        }
        public void Start()
        {
            try
            {
                Guard.Ignore(this);
                lock (this.syncRoot)
                {
                    if (this.isDisposed)
                        throw new ObjectDisposedException(this.GetType().FullName);
                    // listenerState stays non-null until StopListenerAsync finishes, so a restart
                    // is refused while the previous run is still draining.
                    if (this.isRunning || this.listenerState != null)
                        throw new InvalidOperationException(StringResources.GetString(-1445230806));
                    // An explicit endpoint takes precedence over the port.
                    TcpListener listener = this.endPoint != null ? new TcpListener(this.endPoint) : TcpListener.Create(this.port);
                    try
                    {
                        listener.Start();
                    }
                    catch
                    {
                        // Stopping the listener releases its socket when Start throws, before the
                        // exception propagates.
                        listener.Stop();
                        throw;
                    }
                    ListenerState state = new ListenerState(listener, (IPEndPoint)listener.LocalEndpoint);
                    // The accept loop becomes the state's drain task, which StopListenerAsync
                    // awaits first.
                    state.SetDrainTask(AsyncUtil.RunOnThreadPool(() => this.AcceptLoopAsync(state)));
                    this.listenerState = state;
                    this.isRunning = true;
                }
            }
            catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex) && false)
            {
                throw;
            }
        }
        public Task Stop2()
        {
            try
            {
                ListenerState state;
                lock (this.syncRoot)
                {
                    // Calling again after a stop began, or before any start, returns the existing
                    // stop task.
                    if (!this.isRunning)
                        return this.stopTask;
                    this.isRunning = false;
                    state = this.listenerState;
                    // HandleClientAsync reads this flag under the same lock and skips starting a
                    // session once it is set.
                    state.SetStopping(true);
                    this.stopTask = Task.Run(() => this.StopListenerAsync(state));
                }
                // Cancel runs registered callbacks synchronously, including the listener.Stop
                // registration in AcceptLoopAsync, which ends the pending accept. It also cancels
                // every first-frame token linked to this source.
                CancellationExtensions.CancelSafely(state.GetCancellationSource());
                return this.stopTask;
            }
            catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex) && false)
            {
                throw;
            }
        }
        public void Dispose()
        {
            // The flag is set first, so any later Start throws ObjectDisposedException.
            lock (this.syncRoot)
                this.isDisposed = true;
            // Blocks until the whole stop has drained, and rethrows any stop failure directly.
            this.Stop2().GetAwaiter().GetResult();
        }
        public async ValueTask DisposeAsync()
        {
            lock (this.syncRoot)
                this.isDisposed = true;
            await this.Stop2().ConfigureAwait(false);
        }
        /// <summary>
        /// Ids cycle through 1..65535: after 65535 the next id is 1. The method does no locking of
        /// its own.
        /// </summary>
        internal Int32 NextClientId()
        {
            Int32 id = this.nextClientId;
            this.nextClientId = id >= 65535 ? 1 : id + 1;
            return id;
        }
        /// <summary>
        /// Removing a client that is not listed does nothing, so a second call for the same client
        /// does not release it twice.
        /// </summary>
        internal void RemoveClient(IsoTcpConnection client)
        {
            // The state comes from the client's GetMaxBufferSize, so the counters updated here
            // belong to the run that accepted this client.
            ListenerState state = client.GetMaxBufferSize();
            lock (this.syncRoot)
            {
                if (!state.GetClients().Remove(client))
                    return;
                // Counting the release as an active client makes StopListenerAsync's final wait
                // include it.
                state.SetActiveClients(state.GetActiveClients() + 1);
            }
            // The release runs off the caller's thread. ReleaseClientAsync frees the accept slot,
            // and ReleaseActiveClient undoes the increment above.
            _ = AsyncUtil.RunOnThreadPool(async () =>
            {
                try
                {
                    await this.ReleaseClientAsync(state, client).ConfigureAwait(false);
                }
                finally
                {
                    this.ReleaseActiveClient(state);
                }
            });
        }
        private async Task StopListenerAsync(ListenerState state)
        {
            // Once the accept loop has exited, no new sockets can be counted.
            await state.GetDrainTask().ConfigureAwait(false);
            state.GetListener().Stop();
            // The first wait lets every in-flight handshake finish, so no further sessions can
            // appear in the client list.
            await this.WaitForActiveClientsAsync(state).ConfigureAwait(false);
            IsoTcpConnection[] clients;
            lock (this.syncRoot)
            {
                // Snapshot and clear happen under one lock, so a concurrent RemoveClient finds
                // nothing and cannot release a client a second time.
                clients = state.GetClients().ToArray();
                state.GetClients().Clear();
            }
            Task[] tasks = new Task[clients.Length];
            for (Int32 index = 0; index < clients.Length; index++)
                tasks[index] = this.ReleaseClientAsync(state, clients[index]);
            await Task.WhenAll(tasks).ConfigureAwait(false);
            // The second wait covers releases that RemoveClient started before the list was
            // cleared.
            await this.WaitForActiveClientsAsync(state).ConfigureAwait(false);
            lock (this.syncRoot)
            {
                // The source is disposed only after every token linked to it is finished. Clearing
                // listenerState lets Start run again.
                state.GetCancellationSource().Dispose();
                this.listenerState = null;
            }
        }
        private async Task AcceptLoopAsync(ListenerState state)
        {
            CancellationToken token = state.GetCancellationSource().Token;
            // Cancelling stops the listener, which makes the pending AcceptSocketAsync throw.
            // Disposing the registration unhooks it when the loop exits.
            using (token.Register(state.GetListener().Stop))
            {
                while (true)
                {
                    Socket socket;
                    try
                    {
                        socket = await state.GetListener().AcceptSocketAsync().ConfigureAwait(false);
                    }
                    catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex) && token.IsCancellationRequested)
                    {
                        // Once cancellation is requested, a failed accept ends the loop. Without
                        // cancellation, a SocketException just retries the accept.
                        break;
                    }
                    catch (SocketException)
                    {
                        continue;
                    }
                    Boolean accepted;
                    lock (this.syncRoot)
                    {
                        // activeAccepts counts sockets accepted and not yet released, including
                        // established sessions. For example, with maxConnections 2 and two live
                        // sessions, a third socket is closed immediately.
                        accepted = state.GetActiveAccepts() < this.maxConnections;
                        if (accepted)
                        {
                            state.SetActiveAccepts(state.GetActiveAccepts() + 1);
                            // activeClients counts this handshake until HandleClientAsync's
                            // finally block decrements it.
                            state.SetActiveClients(state.GetActiveClients() + 1);
                        }
                    }
                    if (!accepted)
                    {
                        SocketHelper.CloseSocket(socket, true);
                        continue;
                    }
                    // Not awaited: each connection proceeds independently, and HandleClientAsync
                    // handles its own failures.
                    _ = AsyncUtil.RunOnThreadPool(() => this.HandleClientAsync(state, socket));
                }
            }
        }
        private async Task HandleClientAsync(ListenerState state, Socket socket)
        {
            Stream stream = null;
            Rfc1006Connection connection = null;
            IsoTcpConnection client = null;
            try
            {
                Boolean failed = false;
                try
                {
                    SocketConfigurator.ApplySocketOptions(socket, this.securityOptions, false);
                    IPEndPoint remoteEndPoint = (IPEndPoint)socket.RemoteEndPoint;
                    // The NetworkStream does not own the socket, so the socket is closed
                    // separately by SocketHelper.CloseSocket.
                    stream = new NetworkStream(socket, false);
                    stream = new SocketStream(stream, socket);
                    Int32 bufferSize = this.bufferSize;
                    Int32 timeout = this.receiveTimeout;
                    ClientMessage message;
                    // With timeout -1, neither source is created and the server token is used.
                    // Otherwise the linked token fires on stop or after timeout ms. It bounds only
                    // the hook and the first-frame read; the session handler later gets just the
                    // server token.
                    using (CancellationTokenSource timeoutSource = timeout == -1 ? null : new CancellationTokenSource(timeout))
                    using (CancellationTokenSource linkedSource = timeoutSource == null ? null : CancellationTokenSource.CreateLinkedTokenSource(state.GetCancellationSource().Token, timeoutSource.Token))
                    {
                        CancellationToken token = linkedSource?.Token ?? state.GetCancellationSource().Token;
                        AsyncCompletionHandler handler = this.ClientHandler;
                        if (handler != null)
                        {
                            Stream originalStream = stream;
                            ClientConnection clientConnection = new ClientConnection(socket, remoteEndPoint, stream);
                            try
                            {
                                await handler(clientConnection, token).ConfigureAwait(false);
                            }
                            finally
                            {
                                // Runs even if the hook throws, so any stream the hook substituted
                                // is the one CloseClientAsync disposes.
                                stream = clientConnection.GetStream();
                            }
                            // A substituted stream is wrapped again with the socket, as the
                            // original was.
                            if (!ReferenceEquals(stream, originalStream))
                                stream = new SocketStream(stream, socket);
                        }
                        connection = new Rfc1006Connection(stream, bufferSize, false);
                        message = await connection.ReadFrameAsync(token).ConfigureAwait(false);
                    }
                    ClientConnectedEventArgs args = new ClientConnectedEventArgs(this, state, socket, connection, bufferSize, remoteEndPoint, message);
                    try
                    {
                        SessionEndDelegate sessionHandler = this.SessionEndHandler;
                        if (sessionHandler != null)
                            await sessionHandler(args, state.GetCancellationSource().Token).ConfigureAwait(false);
                        else
                            args.CreateSession();
                    }
                    finally
                    {
                        // Claiming in finally means a session created before the handler threw is
                        // still captured, so the failure path can release it.
                        client = args.ClaimSession();
                    }
                    if (client != null)
                    {
                        Boolean proceed;
                        lock (this.syncRoot)
                            proceed = !state.IsStopping();
                        if (proceed)
                            client.ExecuteClose();
                        return;
                    }
                }
                catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
                {
                    failed = true;
                }
                // Only the path that actually removes the client from the list releases it. If
                // StopListenerAsync or RemoveClient removed it first, that path releases it and
                // frees the slot.
                if (failed && client != null)
                {
                    Boolean removed;
                    lock (this.syncRoot)
                        removed = state.GetClients().Remove(client);
                    if (removed)
                        await this.ReleaseClientAsync(state, client).ConfigureAwait(false);
                    return;
                }
                // Reached when no session was claimed, either because an earlier step failed or
                // because the handler created none: the connection is closed and its accept slot
                // freed.
                await CloseClientAsync(socket, connection, stream).ConfigureAwait(false);
                lock (this.syncRoot)
                    state.SetActiveAccepts(state.GetActiveAccepts() - 1);
            }
            finally
            {
                // Always ends this handshake's count, which may complete a pending drain wait.
                this.ReleaseActiveClient(state);
            }
        }
        /// <summary>
        /// The client is stopped and then disposed, with failures swallowed. The accept slot is
        /// freed in finally, so activeAccepts stays balanced even when stopping throws.
        /// </summary>
        private async Task ReleaseClientAsync(ListenerState state, IsoTcpConnection client)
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
                catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
                {
                }
            }
            finally
            {
                lock (this.syncRoot)
                    state.SetActiveAccepts(state.GetActiveAccepts() - 1);
            }
        }
        /// <summary>
        /// Waiters share one lazily created signal, and the method returns at once if no handshakes
        /// or releases are pending.
        /// </summary>
        private Task WaitForActiveClientsAsync(ListenerState state)
        {
            Task task;
            lock (this.syncRoot)
            {
                if (state.GetActiveClients() == 0)
                    task = Task.CompletedTask;
                else
                    task = (state.DrainSignal ?? (state.DrainSignal = new TaskCompletionSource<Object>(TaskCreationOptions.RunContinuationsAsynchronously))).Task;
            }
            return task;
        }
        /// <summary>
        /// At zero, the signal is taken and cleared under the lock, so a later wait creates a fresh
        /// one. It is completed after the lock is released.
        /// </summary>
        private void ReleaseActiveClient(ListenerState state)
        {
            TaskCompletionSource<Object> signal = null;
            lock (this.syncRoot)
            {
                state.SetActiveClients(state.GetActiveClients() - 1);
                if (state.GetActiveClients() == 0)
                {
                    signal = state.DrainSignal;
                    state.DrainSignal = null;
                }
            }
            signal?.TrySetResult(null);
        }
        /// <summary>
        /// Holds one run's listener, cancellation source, client list and counters. It has no
        /// locking of its own; TcpServer guards it with syncRoot.
        /// </summary>
        internal sealed class ListenerState
        {
            private readonly TcpListener listener;
            private readonly IPEndPoint localEndPoint;
            private readonly CancellationTokenSource cancellationSource;
            private readonly List<IsoTcpConnection> clients;
            private Task drainTask;
            private Boolean stopping;
            /// <summary>
            /// Accepted sockets whose slot is still held, checked against maxConnections.
            /// </summary>
            private Int32 activeAccepts;
            /// <summary>
            /// Handshakes and releases in progress, which StopListenerAsync waits on.
            /// </summary>
            private Int32 activeClients;
            private TaskCompletionSource<Object> drainSignal;
            public ListenerState(TcpListener listener, IPEndPoint localEndPoint)
            {
                this.listener = listener;
                this.localEndPoint = localEndPoint;
                this.cancellationSource = new CancellationTokenSource();
                this.clients = new List<IsoTcpConnection>();
                // The drain task starts completed and is replaced by the accept loop in Start.
                this.SetDrainTask(Task.CompletedTask);
            }
            public TcpListener GetListener() => this.listener;
            public IPEndPoint GetLocalEndPoint() => this.localEndPoint;
            public CancellationTokenSource GetCancellationSource() => this.cancellationSource;
            public List<IsoTcpConnection> GetClients() => this.clients;
            public Task GetDrainTask() => this.drainTask;
            public void SetDrainTask(Task value) => this.drainTask = value;
            public Boolean IsStopping() => this.stopping;
            public void SetStopping(Boolean value) => this.stopping = value;
            public Int32 GetActiveAccepts() => this.activeAccepts;
            public void SetActiveAccepts(Int32 value) => this.activeAccepts = value;
            public Int32 GetActiveClients() => this.activeClients;
            public void SetActiveClients(Int32 value) => this.activeClients = value;
            public TaskCompletionSource<Object> DrainSignal
            {
                get => this.drainSignal;
                set => this.drainSignal = value;
            }
        }
    }
}
