/*
 * Wraps an existing stream and forwards every synchronous, Begin/End and property call to it
 * unchanged. Only FlushAsync, ReadAsync, WriteAsync and CopyToAsync add behavior: each registers
 * CloseSocket on the caller's token for the length of the inner call. Cancelling therefore closes
 * the socket, which also unblocks an inner operation that ignores the token, and the resulting
 * failure is reported as cancellation. Disposing the wrapper disposes only the inner stream.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Socket = System.Net.Sockets.Socket;

// Stream wrapper that closes the socket when an async operation is cancelled
internal sealed class SocketStream : Stream
{
	/// <summary>
	/// Target of every delegated call; set once in the constructor after the null check.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Stream innerStream;

	/// <summary>
	/// Closed only by CloseSocket, from a cancellation callback; Dispose leaves it alone.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Socket socket;

	/// <summary>
	/// Both arguments pass ArgumentGuard.ValidateNotNull before they are stored. Closing the socket
	/// only unblocks the inner stream if that stream does its I/O through this socket.
	/// </summary>
	public SocketStream(Stream stream, Socket socket)
	{
		ArgumentGuard.ValidateNotNull(stream, StringTable.aqh(1156718476), false);
		ArgumentGuard.ValidateNotNull(socket, StringTable.aqh(1156715202), false);
		innerStream = stream;
		this.socket = socket;
	}

	public override bool CanRead => innerStream.CanRead;

	public override bool CanSeek => innerStream.CanSeek;

	public override bool CanWrite => innerStream.CanWrite;

	public override long Length => innerStream.Length;

	public override long Position
	{
		get
		{
			return innerStream.Position;
		}
		set
		{
			innerStream.Position = value;
		}
	}

	public override IAsyncResult BeginRead(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
	{
		return innerStream.BeginRead(buffer, offset, count, callback, state);
	}

	public override IAsyncResult BeginWrite(byte[] buffer, int offset, int count, AsyncCallback callback, object state)
	{
		return innerStream.BeginWrite(buffer, offset, count, callback, state);
	}

	public override int EndRead(IAsyncResult asyncResult)
	{
		return innerStream.EndRead(asyncResult);
	}

	public override void EndWrite(IAsyncResult asyncResult)
	{
		innerStream.EndWrite(asyncResult);
	}

	public override void Flush()
	{
		innerStream.Flush();
	}

	public async override Task FlushAsync(CancellationToken cancellationToken)
	{
		try
		{
			// Disposing the registration when the flush ends means a later cancel no longer closes
			// the socket. If the token is already cancelled, Register runs CloseSocket at once on
			// this thread.
			using (CancellationTokenRegistration registration = cancellationToken.Register(CloseSocket))
			{
				await innerStream.FlushAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
		{
			// After a cancel, the closed socket makes the inner stream fail with some other
			// exception; this turns that into an OperationCanceledException. Without a cancel,
			// throw rethrows the original exception with its stack intact.
			cancellationToken.ThrowIfCancellationRequested();
			throw;
		}
	}

	public override int Read(byte[] buffer, int offset, int count)
	{
		return innerStream.Read(buffer, offset, count);
	}

	public async override Task<int> ReadAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
	{
		try
		{
			// Uses the same pattern as FlushAsync. The token also goes to the inner read, and
			// CloseSocket covers streams that don't observe it.
			using (CancellationTokenRegistration registration = cancellationToken.Register(CloseSocket))
			{
				int result = await innerStream.ReadAsync(buffer, offset, count, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
				// Returning inside the using disposes the registration before the byte count
				// reaches the caller.
				return result;
			}
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
		{
			cancellationToken.ThrowIfCancellationRequested();
			throw;
		}
	}

	public override long Seek(long offset, SeekOrigin origin)
	{
		return innerStream.Seek(offset, origin);
	}

	public override void SetLength(long value)
	{
		innerStream.SetLength(value);
	}

	public override void Write(byte[] buffer, int offset, int count)
	{
		innerStream.Write(buffer, offset, count);
	}

	public async override Task WriteAsync(byte[] buffer, int offset, int count, CancellationToken cancellationToken)
	{
		try
		{
			// A write cancelled this way may have sent only part of the buffer before the socket
			// closed.
			using (CancellationTokenRegistration registration = cancellationToken.Register(CloseSocket))
			{
				await innerStream.WriteAsync(buffer, offset, count, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
		{
			cancellationToken.ThrowIfCancellationRequested();
			throw;
		}
	}

	public async override Task CopyToAsync(Stream destination, int bufferSize, CancellationToken cancellationToken)
	{
		try
		{
			using (CancellationTokenRegistration registration = cancellationToken.Register(CloseSocket))
			{
				await innerStream.CopyToAsync(destination, bufferSize, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
			}
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
		{
			cancellationToken.ThrowIfCancellationRequested();
			throw;
		}
	}

	/// <summary>
	/// The inner stream is disposed only on an explicit Dispose, not from a finalizer. base.Dispose
	/// runs even if that throws.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		try
		{
			if (disposing)
			{
				innerStream.Dispose();
			}
		}
		finally
		{
			base.Dispose(disposing);
		}
	}

	/// <summary>
	/// A timeout of 0 closes at once and discards any data not yet sent.
	/// </summary>
	private void CloseSocket()
	{
		socket.Close(0);
	}
}
