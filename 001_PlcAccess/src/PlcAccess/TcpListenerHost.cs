/*
 * Accepts TCP clients for a controller link and promotes the first one that passes its checks to
 * the single active connection. For each accepted socket, a ClientContext runs ServeAsync. It
 * applies socket options from the shared security value, wraps the socket in a stream and lets an
 * optional handler run, which may swap that stream. It then reads one frame and compares the
 * frame's token and key with the required values in constant time. All clients of one round share
 * an AcceptContext, whose lock guards the registered reader and the pending count, and whose token
 * is cancelled once a client is registered. Security and handler are read when each client starts,
 * so later changes affect only clients served afterwards.
 */
using System;

namespace PlcAccess
{
    internal sealed class TcpListenerHost : MessageSender
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly int port;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Nullable<System.ReadOnlyMemory<byte>> requiredToken;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private readonly System.Nullable<System.ReadOnlyMemory<byte>> requiredKey;

        /// <summary>
        /// Volatile because client tasks read it in ServeAsync while SetSession may write it from
        /// another thread.
        /// </summary>
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private volatile ConnectionSecurity security;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private bool listening;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private System.Net.Sockets.Socket socket;

        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        private AsyncCompletionHandler handler;

        /// <summary>
        /// Each credential is optional, and a null value switches that check off in ServeAsync. The
        /// request check runs with the fixed 8192-byte read and write sizes before any field is
        /// stored.
        /// </summary>
        public TcpListenerHost(int port, System.Nullable<System.ReadOnlyMemory<byte>> requiredToken = null, System.Nullable<System.ReadOnlyMemory<byte>> requiredKey = null)
        {
            int readSize;
            int writeSize;
            bool isValid;
            Rfc1006Connection.ValidateRequest(8192, 8192, requiredToken, requiredKey, 1, out readSize, out writeSize, out isValid);
            this.port = port;
            this.requiredToken = requiredToken;
            this.requiredKey = requiredKey;
        }

        /// <summary>
        /// Returns the value last stored by SetSession.
        /// </summary>
        public ConnectionSecurity Start()
        {
            return this.security;
        }

        public void SetSession(ConnectionSecurity security)
        {
            this.security = security;
        }

        /// <summary>
        /// Returns the handler stored by SetHandler; ServeAsync fetches it once per client.
        /// </summary>
        public AsyncCompletionHandler OnWriteComplete()
        {
            return this.handler;
        }

        public void SetHandler(AsyncCompletionHandler handler)
        {
            this.handler = handler;
        }

        /// <summary>
        /// Closes the current socket, telling CloseSocket whether an error caused the close. It
        /// then clears the field, so a second call finds nothing to close.
        /// </summary>
        private protected override System.Threading.Tasks.ValueTask HandleErrorAsync(System.Exception error)
        {
            if (this.socket != null)
            {
                SocketHelper.CloseSocket(this.socket, error != null);
                this.socket = null;
            }

            return default(System.Threading.Tasks.ValueTask);
        }

        /// <summary>
        /// Only shuts down the socket's send direction; the socket stays open and the field keeps
        /// referring to it.
        /// </summary>
        private protected override System.Threading.Tasks.ValueTask ReconnectAsync(System.Threading.CancellationToken cancellationToken)
        {
            this.socket?.Shutdown(System.Net.Sockets.SocketShutdown.Send);
            return default(System.Threading.Tasks.ValueTask);
        }

        private protected override void OnStarted()
        {
        }

        /// <summary>
        /// State shared by every ClientContext of one round. Lock guards Reader, Client and
        /// PendingCount, and Gate is released when the last pending client finishes.
        /// </summary>
        private sealed class AcceptContext
        {
            public TcpListenerHost Owner;

            public System.Threading.CancellationTokenSource Cancellation;

            public object Lock;

            public Rfc1006Connection Reader;

            public System.Net.Sockets.Socket Client;

            /// <summary>
            /// Clients still inside ServeAsync. Each one lowers this once in its finally block, so
            /// a client must be counted here before ServeAsync starts, or the count reaches zero
            /// early.
            /// </summary>
            public long PendingCount;

            public System.Threading.SemaphoreSlim Gate;

            public AcceptContext()
            {
            }
        }

        /// <summary>
        /// Pairs one accepted socket with its round's shared context.
        /// </summary>
        private sealed class ClientContext
        {
            public System.Net.Sockets.Socket Client;

            public AcceptContext Context;

            public ClientContext()
            {
            }

            /// <summary>
            /// For exceptions the filter accepts, a failing client is closed and only its own
            /// resources are freed. Example: two clients pass the checks, and the first to take the
            /// lock becomes Reader. The second finds Reader set, throws, and is closed.
            /// </summary>
            internal async System.Threading.Tasks.Task ServeAsync()
            {
                Rfc1006Connection connection = null;
                System.IO.Stream stream = null;
                try
                {
                    try
                    {
                        SocketConfigurator.ApplySocketOptions(this.Client, this.Context.Owner.security, false);
                        // The stream does not own the socket, so disposing it leaves the socket
                        // open for CloseSocket.
                        stream = new System.Net.Sockets.NetworkStream(this.Client, false);
                        stream = new SocketStream(stream, this.Client);
                        AsyncCompletionHandler handler = this.Context.Owner.OnWriteComplete();
                        if (handler != null)
                        {
                            System.IO.Stream original = stream;
                            ClientConnection client = new ClientConnection(this.Client, (System.Net.IPEndPoint)this.Client.RemoteEndPoint, stream);
                            try
                            {
                                await handler(client, this.Context.Cancellation.Token).ConfigureAwait(false);
                            }
                            finally
                            {
                                // Read in finally so that, even when the handler throws, the
                                // stream it installed is the one the cleanup below disposes.
                                stream = client.GetStream();
                            }

                            // A replaced stream is wrapped again, so the connection still reads
                            // through a SocketStream tied to this socket.
                            if (stream != original)
                            {
                                stream = new SocketStream(stream, this.Client);
                            }
                        }

                        connection = new Rfc1006Connection(stream, 8192, false);
                        // Only the first frame is read here; it carries the credentials checked
                        // below.
                        ClientMessage message = await connection.ReadFrameAsync(this.Context.Cancellation.Token).ConfigureAwait(false);

                        System.Nullable<System.ReadOnlyMemory<byte>> expectedToken = this.Context.Owner.requiredToken;
                        if (expectedToken.HasValue)
                        {
                            System.Nullable<System.ReadOnlyMemory<byte>> token = message.GetSourceTsap();
                            // Both sides are copied into arrays for a constant-time compare, so
                            // the time taken does not depend on where the first differing byte is.
                            // A frame with no token fails just like one with a wrong token.
                            if (!token.HasValue || !AuthenticatedCipher.ConstantTimeEquals(new ArraySegment<byte>(token.Value.ToArray()), new ArraySegment<byte>(expectedToken.Value.ToArray())))
                            {
                                throw new System.IO.InvalidDataException(StringResources.GetString(-1445230646));
                            }
                        }

                        System.Nullable<System.ReadOnlyMemory<byte>> expectedKey = this.Context.Owner.requiredKey;
                        if (expectedKey.HasValue)
                        {
                            System.Nullable<System.ReadOnlyMemory<byte>> key = message.GetDestinationTsap();
                            if (!key.HasValue || !AuthenticatedCipher.ConstantTimeEquals(new ArraySegment<byte>(expectedKey.Value.ToArray()), new ArraySegment<byte>(key.Value.ToArray())))
                            {
                                // Uses the same message as a token failure, so the error does not
                                // reveal which check failed.
                                throw new System.IO.InvalidDataException(StringResources.GetString(-1445230646));
                            }
                        }

                        // Registration happens under the lock because several clients of one round
                        // can pass the checks at once; only the first keeps Reader and Client.
                        lock (this.Context.Lock)
                        {
                            if (this.Context.Reader != null)
                            {
                                throw new System.InvalidOperationException();
                            }

                            this.Context.Reader = connection;
                            this.Context.Client = this.Client;
                        }

                        // Cancelling the shared token stops the other clients of this round that
                        // are still waiting in the handler or in ReadFrameAsync.
                        CancellationExtensions.CancelSafely(this.Context.Cancellation);
                    }
                    catch (System.Exception exception) when (ExceptionExtensions.FailFastOnOutOfMemory(exception))
                    {
                        // Connection is null when the failure came before the frame reader was
                        // built; then only the stream and the socket are released.
                        if (connection != null)
                        {
                            await connection.DisposeAsync().ConfigureAwait(false);
                        }

                        stream?.Dispose();
                        SocketHelper.CloseSocket(this.Client, true);
                    }
                }
                finally
                {
                    // Runs on success and failure alike, so every served client lowers the count
                    // exactly once. Gate is released only on the step to zero.
                    lock (this.Context.Lock)
                    {
                        this.Context.PendingCount = this.Context.PendingCount - 1;
                        if (this.Context.PendingCount == 0L && this.Context.Gate != null)
                        {
                            this.Context.Gate.Release();
                        }
                    }
                }
            }
        }
    }
}
