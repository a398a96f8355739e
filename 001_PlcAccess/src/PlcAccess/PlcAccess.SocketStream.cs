/*
 * Wraps a stream that runs over a socket so that cancelling an async flush, read, write or copy
 * closes that socket, which interrupts an operation blocked on it. Every other member forwards
 * straight to the inner stream. The caller supplies both the stream and the socket. Disposing this
 * wrapper disposes only the stream.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
    internal sealed class SocketStream : Stream
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Stream stream;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Socket socket;

        /// <summary>
        /// Both arguments are checked with Guard2.EnsureNotNull before they are stored. The socket
        /// is kept only so that CloseSocket can close it.
        /// </summary>
        public SocketStream(Stream stream, Socket socket)
        {
            Guard2.EnsureNotNull(stream, StringResources.GetString(-1445228562), false);
            Guard2.EnsureNotNull(socket, StringResources.GetString(-1445231115), false);
            this.stream = stream;
            this.socket = socket;
        }

        public override bool CanRead
        {
            get
            {
                return stream.CanRead;
            }
        }

        public override bool CanSeek
        {
            get
            {
                return stream.CanSeek;
            }
        }

        public override bool CanWrite
        {
            get
            {
                return stream.CanWrite;
            }
        }

        public override long Length
        {
            get
            {
                return stream.Length;
            }
        }

        public override long Position
        {
            get
            {
                return stream.Position;
            }
            set
            {
                stream.Position = value;
            }
        }

        /// <summary>
        /// The Begin/End, synchronous and seek members take no token, so they get no socket-closing
        /// behaviour.
        /// </summary>
        public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            return stream.BeginRead(buffer, offset, count, callback, state);
        }

        public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
        {
            return stream.BeginWrite(buffer, offset, count, callback, state);
        }

        public override int EndRead(IAsyncResult asyncResult)
        {
            return stream.EndRead(asyncResult);
        }

        public override void EndWrite(IAsyncResult asyncResult)
        {
            stream.EndWrite(asyncResult);
        }

        public override void Flush()
        {
            stream.Flush();
        }

        /// <summary>
        /// Register runs CloseSocket when the token is cancelled, or at once if it already is.
        /// Disposing the registration after the await stops a later cancellation from closing the
        /// socket once this flush has finished.
        /// </summary>
        public override async Task FlushAsync(CancellationToken cancellationToken)
        {
            try
            {
                using (cancellationToken.Register(CloseSocket))
                    await stream.FlushAsync(cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
            {
                // If the token was cancelled, the error surfaces as OperationCanceledException
                // rather than whatever the closed socket caused. Otherwise throw rethrows the
                // original exception with its stack trace.
                cancellationToken.ThrowIfCancellationRequested();
                throw;
            }
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return stream.Read(buffer, offset, count);
        }

        /// <summary>
        /// Uses the same registration as FlushAsync. The token also goes to the inner ReadAsync,
        /// and a read cut short by the closed socket ends in the catch below.
        /// </summary>
        public override async Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            try
            {
                using (cancellationToken.Register(CloseSocket))
                    return await stream.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
            {
                cancellationToken.ThrowIfCancellationRequested();
                throw;
            }
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return stream.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            stream.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            stream.Write(buffer, offset, count);
        }

        /// <summary>
        /// Closing the socket on cancellation abandons the write, so after a cancellation it is
        /// unknown how much of the buffer was sent.
        /// </summary>
        public override async Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
        {
            try
            {
                using (cancellationToken.Register(CloseSocket))
                    await stream.WriteAsync(buffer, offset, count, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
            {
                cancellationToken.ThrowIfCancellationRequested();
                throw;
            }
        }

        /// <summary>
        /// The registration covers the whole copy, so cancelling midway closes the socket even
        /// after some data has already reached destination.
        /// </summary>
        public override async Task CopyToAsync(Stream destination, int bufferSize, CancellationToken cancellationToken)
        {
            try
            {
                using (cancellationToken.Register(CloseSocket))
                    await stream.CopyToAsync(destination, bufferSize, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
            {
                cancellationToken.ThrowIfCancellationRequested();
                throw;
            }
        }

        /// <summary>
        /// Only the inner stream is disposed here, and the socket is closed only by CloseSocket.
        /// base.Dispose sits in finally, so it runs even if disposing the stream throws.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            try
            {
                if (disposing)
                {
                    stream.Dispose();
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        private void CloseSocket()
        {
            // A zero timeout closes the socket at once without waiting for queued data to be sent.
            socket.Close(0);
        }
    }
}
