/*
 * Opens and reopens a socket-based transport to one controller endpoint. OnStarted clears the
 * connected flag. ConnectAsync then opens the transport at once on the first attempt and waits the
 * reconnect delay before any later one. HandleErrorAsync closes and drops the socket, and
 * ReconnectAsync half-closes it. Packet buffers and session id are fixed when the object is built,
 * while buffer size, reconnect policy and timeout stay changeable in volatile fields.
 */
using WelveTia.Advanced;
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
    internal sealed partial class PlcSocketConnection : MessageSender
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly EndPoint endPoint;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PacketBuffers buffers;
        /// <summary>
        /// The settings fields are volatile, so a value set on one thread is seen by the next
        /// connect attempt running on another.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile int bufferSize;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile bool autoReconnect;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile int reconnectDelay;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile int operationTimeout;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile ConnectionSecurity security;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Socket socket;
        /// <summary>
        /// Set on every connect attempt, failed ones included, and cleared only by OnStarted; this
        /// makes every attempt after the first wait for the reconnect delay.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool connectedBefore;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private AsyncCompletionHandler errorHandler;

        public PlcSocketConnection(IPAddress address, int port, PacketBuffers buffers = null)
          : this((EndPoint)new IPEndPoint(address, port), buffers)
        {
        }

        public PlcSocketConnection(string host, int port, PacketBuffers buffers = null)
          : this((EndPoint)new DnsEndPoint(host, port), buffers)
        {
        }

        public PlcSocketConnection(DnsEndPoint dnsEndPoint, PacketBuffers buffers = null)
          : this((EndPoint)dnsEndPoint, buffers)
        {
        }

        public PlcSocketConnection(IPEndPoint ipEndPoint, PacketBuffers buffers = null)
          : this((EndPoint)ipEndPoint, buffers)
        {
        }

        private PlcSocketConnection(EndPoint endPoint, PacketBuffers source)
        {
            Guard2.EnsureNotNull((object)endPoint, "EndPoint", false);
            // The three packet settings are copied into a new PacketBuffers owned by this
            // connection; with no source, the buffers stay empty and the session id is 1.
            PacketBuffers settings = new PacketBuffers();
            settings.SetRequestBuffer(source != null ? source.GetRequestBuffer() : new ReadOnlyMemory<byte>?());
            settings.SetResponseBuffer(source != null ? source.GetResponseBuffer() : new ReadOnlyMemory<byte>?());
            settings.SetSessionId(source != null ? source.GetSessionId() : 1);
            this.buffers = settings;
            this.bufferSize = 8192;
            // Validation reads this.buffers, so the buffers must be assigned before the default
            // size of 8192 is checked.
            this.ValidateBufferSize(this.bufferSize);
            this.endPoint = endPoint;
            this.autoReconnect = true;
            this.reconnectDelay = 2000;
            this.operationTimeout = 5000;
        }

        public ReadOnlyMemory<byte>? Start() => this.buffers.GetRequestBuffer();

        public ReadOnlyMemory<byte>? OnWriteComplete() => this.buffers.GetResponseBuffer();

        public int GetMaxFrameSize() => this.buffers.GetSessionId();

        public int GetBufferSize() => this.bufferSize;

        public void SetMaxBufferSize(int value)
        {
            this.ValidateBufferSize(value);
            this.bufferSize = value;
        }

        public bool GetAutoReconnect() => this.autoReconnect;

        public void SetAutoReconnect(bool value) => this.autoReconnect = value;

        public int GetMaxBufferSize() => this.reconnectDelay;

        public void SetReconnectDelay(int value)
        {
            Guard2.EnsureInRange<int>(value, nameof(value), 0, int.MaxValue);
            this.reconnectDelay = value;
        }

        public int GetOperationTimeout() => this.operationTimeout;

        public void SetOperationTimeout(int value)
        {
            // -1 is accepted as well and makes ConnectAsync open the transport with no time limit;
            // other values are milliseconds.
            Guard2.EnsureInRange<int>(value, nameof(value), -1, int.MaxValue);
            this.operationTimeout = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public ConnectionSecurity DataSink
        {
            get => this.security;
            set => this.security = value;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public AsyncCompletionHandler ErrorHandler
        {
            get => this.errorHandler;
            set => this.errorHandler = value;
        }

        private protected override async ValueTask<Rfc1006Transport> ConnectAsync(CancellationToken cancellationToken)
        {
            if (this.connectedBefore)
            {
                // With auto-reconnect off, every attempt after the first returns null instead of a
                // transport.
                if (!this.autoReconnect)
                    return (Rfc1006Transport)null;
                await Task.Delay(this.reconnectDelay, cancellationToken).ConfigureAwait(false);
            }
            this.connectedBefore = true;
            // The timeout is read once, so a concurrent change cannot differ between the -1 check
            // and the token source.
            int timeout = this.operationTimeout;
            if (timeout == -1)
                return await this.OpenTransportAsync(cancellationToken).ConfigureAwait(false);
            // The linked token cancels on whichever comes first, the caller's token or the timer,
            // and both sources are disposed when the attempt ends.
            using (CancellationTokenSource timeoutSource = new CancellationTokenSource(timeout))
            using (CancellationTokenSource linkedSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken, timeoutSource.Token))
            {
                try
                {
                    return await this.OpenTransportAsync(linkedSource.Token).ConfigureAwait(false);
                }
                catch (OperationCanceledException ex) when (timeoutSource.IsCancellationRequested)
                {
                    // Only a cancellation caused by the timer becomes a TimeoutException, with the
                    // original kept as inner; a cancellation from the caller's token passes
                    // through unchanged.
                    throw new TimeoutException(new TimeoutException().Message, (Exception)ex);
                }
            }
        }

        private protected override ValueTask HandleErrorAsync(
          Exception exception)
        {
            if (this.socket != null)
            {
                // The field is cleared after closing so a later error does not close the same
                // socket again; the second argument is true whenever an exception was passed.
                SocketHelper.CloseSocket(this.socket, exception != null);
                this.socket = (Socket)null;
            }
            return new ValueTask();
        }

        private protected override ValueTask ReconnectAsync(
          CancellationToken cancellationToken)
        {
            // Only the send direction is shut down, and the field is left set.
            Socket socket = this.socket;
            if (socket != null)
                socket.Shutdown(SocketShutdown.Send);
            return new ValueTask();
        }

        private protected override void OnStarted() => this.connectedBefore = false;

        private void ValidateBufferSize(int size)
        {
            int num;
            bool flag;
            // Both outputs are discarded, so only the call's checks of size against the current
            // buffers and session id have effect.
            Rfc1006Connection2.ValidateAndMeasure(size, this.buffers.GetRequestBuffer(), this.buffers.GetResponseBuffer(), this.buffers.GetSessionId(), out num, out flag);
        }
    }
}
