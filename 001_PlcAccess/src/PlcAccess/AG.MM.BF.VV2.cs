/*
 * Represents one client connection accepted by a TcpServer, tying a socket to the server's handler
 * delegates. Disposal, error handling and reconnection all share the socket, and whichever path
 * runs first takes it through an atomic exchange, so it is closed at most once. Errors release the
 * socket and remove the connection from its server. The nested invoker forwards state, data and
 * error events to the owner's handlers, passing the connection rather than the raw sender.
 */
using System;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
    internal sealed class IsoTcpConnection : MessageSender
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TcpServer _server;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly TcpServer.ListenerState _listener;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IPEndPoint _endPoint;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly ClientMessage _message;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly int _port;

        /// <summary>
        /// This field is cleared only through ReleaseSocket's atomic exchange, and ReconnectAsync
        /// reads it with Volatile.Read so it sees a cleared value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Socket _socket;

        /// <summary>
        /// True only while ExecuteClose is inside base.Start; OnStarting throws whenever it is
        /// false.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile bool _shutdown;

        public new TcpServer Start()
        {
            return _server;
        }

        public new IPEndPoint OnWriteComplete()
        {
            return _endPoint;
        }

        public ClientMessage GetOptions()
        {
            return _message;
        }

        public int GetPort()
        {
            return _port;
        }

        internal new TcpServer.ListenerState GetMaxBufferSize()
        {
            return _listener;
        }

        /// <summary>
        /// The finally block resets the flag even when base.Start throws, so the gate in OnStarting
        /// closes again after every call.
        /// </summary>
        internal void ExecuteClose()
        {
            _shutdown = true;
            try
            {
                base.Start();
            }
            finally
            {
                _shutdown = false;
            }
        }

        protected override void Dispose2(bool isDisposing)
        {
            // The base class is disposed first and the socket released afterwards, and only on the
            // explicit dispose path.
            base.Dispose2(isDisposing);
            if (isDisposing)
            {
                ReleaseSocket(disposing: true);
            }
        }

        protected override async ValueTask DisposeAsyncCore()
        {
            await base.DisposeAsyncCore().ConfigureAwait(false);
            ReleaseSocket(true);
        }

        private protected override void OnStarting()
        {
            if (!_shutdown)
            {
                throw new InvalidOperationException(StringResources.GetString(-1445230742));
            }
        }

        private protected override ValueTask HandleErrorAsync(Exception exception)
        {
            // A non-null exception makes the socket close take its disposing path, and removal
            // from the server follows either way.
            ReleaseSocket(exception != null);
            _server.RemoveClient(this);
            return default(ValueTask);
        }

        private protected override ValueTask ReconnectAsync(CancellationToken cancellationToken)
        {
            // Shuts down only the send direction and leaves the socket open; a socket that was
            // already released is null and is skipped.
            Volatile.Read(ref _socket)?.Shutdown(SocketShutdown.Send);
            return default(ValueTask);
        }

        private void ReleaseSocket(bool disposing)
        {
            // Exchange hands the socket to exactly one caller, so repeated calls from disposal and
            // error handling close it once and later calls find null.
            Socket socket = Interlocked.Exchange(ref _socket, null);
            if (socket != null)
            {
                SocketHelper.CloseSocket(socket, disposing);
            }
        }

        /// <summary>
        /// Holds the state for one connection's callbacks; the sender argument of each Raise method
        /// is ignored in favour of Connection.
        /// </summary>
        private sealed class ConnectionEventInvoker
        {
            public Rfc1006Connection Transport;

            public int ReasonCode;

            public TcpServer Owner;

            public IsoTcpConnection Connection;

            internal ValueTask SendCloseAsync(CancellationToken cancellationToken)
            {
                Rfc1006Connection transport = Transport;
                BoundedValue value = new BoundedValue();
                value.SetValue(ReasonCode);
                return transport.ReceiveFrameAsync(value, cancellationToken);
            }

            internal ValueTask RaiseStateAsync(MessageSender sender, CancellationToken cancellationToken)
            {
                // Each handler is read once into a local, so a handler cleared after the null
                // check is still invoked rather than causing a null call. With no handler, a
                // completed ValueTask is returned.
                AsyncRequestHandler<IsoTcpConnection> handler = Owner.ReceiveChannel;
                if (handler == null)
                {
                    return default(ValueTask);
                }
                return handler(Connection, cancellationToken);
            }

            internal ValueTask RaiseDataAsync(MessageSender sender, ReadOnlyMemory<byte> data, CancellationToken cancellationToken)
            {
                ReadQueue<IsoTcpConnection> handler = Owner.MessageReader;
                if (handler == null)
                {
                    return default(ValueTask);
                }
                return handler(Connection, data, cancellationToken);
            }

            internal ValueTask RaiseErrorAsync(MessageSender sender, Exception exception, CancellationToken cancellationToken)
            {
                CloseHandlerChain<IsoTcpConnection> handler = Owner.MessageWriter;
                if (handler == null)
                {
                    return default(ValueTask);
                }
                return handler(Connection, exception, cancellationToken);
            }
        }
    }
}
