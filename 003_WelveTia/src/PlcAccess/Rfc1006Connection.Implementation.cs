/*
 * Moves application data over a readable and writable Stream as length-prefixed transport units,
 * allowing one read and one write at a time. Writes take a list of (data, last) pieces, cut them
 * into units of at most tpduSize - 3 payload bytes, pack up to 1048576 bytes of units into one
 * pooled buffer per send, and flush when Enabled is set. Reads fetch one unit at a time and keep a
 * data unit's pooled buffer until the caller has copied all of it out. They report a close on a
 * clean end of stream or on a disconnect request. Each public read or write runs through a generic
 * core that takes a struct adapter: AsyncStreamExtensions for the async calls and
 * ResponseConverter for the synchronous ones. The first send or receive failure is stored, moves
 * the state to Faulted, and is rethrown, wrapped, by every later call in that direction.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Lorvirix.Link.IsoOnTcp;

namespace PlcAccess;

abstract internal class Rfc1006Transport : IDisposable
{
	/// <summary>
	/// Guards state, tpduSize, the reading, writing and disposed flags, and the hand-off of the
	/// pending buffer between a read and disposal.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected readonly Object syncRoot;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected readonly Stream stream;

	/// <summary>
	/// Holds the four-byte length prefix of every received unit; it is reused because BeginRead
	/// lets only one read run at a time.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly byte [] headerBuffer = new byte [ 4 ];

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected readonly int bufferSize;

	/// <summary>
	/// Null until a derived class sets it; BeginRead and BeginWrite throw while it is null. It
	/// bounds both the outgoing unit size and the accepted incoming length.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected int? tpduSize;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected bool isConnecting;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected bool isWriting;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected bool isReading;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected bool isDisposed;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected ConnectionState2 state;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private protected bool handshakeFailed;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;

	/// <summary>
	/// When false, writes still send their bytes but skip the flush.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private volatile bool enabled;

	/// <summary>
	/// The data unit being handed to readers; currentOffset counts its bytes already copied out,
	/// and currentBuffer is the pooled array behind it. All three are cleared together.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private IsoTpduHeader? currentTpdu;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private int currentOffset;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private byte [] currentBuffer;

	/// <summary>
	/// Once set, every later receive throws Aborted wrapping this exception; sendFault does the
	/// same for writes and flushes.
	/// </summary>
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Exception receiveFault;

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	private Exception sendFault;

	/// <summary>
	/// Rejects a null stream, a bufferSize that BlockSizeValidator refuses, and a stream that
	/// cannot both read and write. tpduSize stays null, so no read or write can start yet.
	/// </summary>
	private protected Rfc1006Transport(Stream stream, int bufferSize = 8192, bool leaveOpen = false)
	{
		Guard2.EnsureNotNull(stream, StringResources.GetString(-1445228562), false);
		BlockSizeValidator.ValidateBlockSize(bufferSize, StringResources.GetString(-1445231869));
		if (!stream.CanRead || !stream.CanWrite)
		{
			throw new ArgumentException(StringResources.GetString(-1445228551));
		}

		this.stream = stream;
		this.bufferSize = bufferSize;
		this.leaveOpen = leaveOpen;
		syncRoot = new Object();
		enabled = true;
	}

	public void Dispose()
	{
		Dispose3(true);
		GC.SuppressFinalize(this);
	}

	public bool Enabled
	{
		get
		{
			return enabled;
		}
		set
		{
			enabled = value;
		}
	}

	public Stream GetStream()
	{
		return stream;
	}

	public int? GetTpduSize()
	{
		lock (syncRoot)
		{
			return tpduSize;
		}
	}

	internal ConnectionState2 GetState()
	{
		lock (syncRoot)
		{
			return state;
		}
	}

	public int GetBufferSize()
	{
		return bufferSize;
	}

	/// <summary>
	/// Walks entries of one code byte, one length byte and that many value bytes up to the end of
	/// data, passing each entry to handler; offset is left just past the last entry. Example: bytes
	/// 5, 2, 10, 11 starting at offset 6 give handler(5, [10, 11]) and leave offset at 10.
	/// </summary>
	private protected static void ReadParameters(ReadOnlyMemory < byte > data, ref int offset, Action < int, ReadOnlyMemory < byte >> handler)
	{
		while (offset < data.Length)
		{
			SpanExtensions.RequireLength(data.Span, offset + 2);
			Int32 code = data.Span[offset++];
			Int32 length = data.Span[offset++];
			SpanExtensions.RequireLength(data.Span, offset + length);
			ReadOnlyMemory < byte > arg = data.Slice(offset, length);
			offset += length;
			handler(code, arg);
		}
	}

	public ValueTask WriteAsync(ReadOnlyMemory < byte > data, bool last, CancellationToken cancellationToken)
	{
		(ReadOnlyMemory < byte > , Boolean) [] items = new (ReadOnlyMemory < byte > , Boolean) [ 1 ]
		{
			(data, last)
		};
		return WriteBatchAsync(items, cancellationToken);
	}

	/// <summary>
	/// Claims the writer slot before returning, so a concurrent second write fails at once rather
	/// than when awaited; WriteFramesAsync releases the slot.
	/// </summary>
	internal ValueTask WriteBatchAsync(IReadOnlyList < (ReadOnlyMemory < byte > Item1, Boolean Item2) > frames, CancellationToken cancellationToken)
	{
		Guard.Ignore(this);
		BeginWrite();
		return WriteFramesAsync < AsyncStreamExtensions > (default(AsyncStreamExtensions), frames, cancellationToken);
	}

	public void Write(ReadOnlyMemory < byte > data, bool last)
	{
		(ReadOnlyMemory < byte > , Boolean) [] items = new (ReadOnlyMemory < byte > , Boolean) [ 1 ]
		{
			(data, last)
		};
		WriteBatch(items);
	}

	internal void WriteBatch(IReadOnlyList < (ReadOnlyMemory < byte > Item1, Boolean Item2) > frames)
	{
		Guard.Ignore(this);
		BeginWrite();
		ResponseConverter.TakeResult(WriteFramesAsync < ResponseConverter > (default(ResponseConverter), frames, CancellationToken.None));
	}

	/// <summary>
	/// DisposeAsyncCore already marks the transport disposed and closes the stream, so
	/// Dispose3(false) adds nothing in this class.
	/// </summary>
	public async ValueTask DisposeAsync()
	{
		await DisposeAsyncCore().ConfigureAwait(false);
		Dispose3(false);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose3(bool disposing)
	{
		if (disposing)
		{
			MarkDisposed();
			if (!leaveOpen)
			{
				stream.Dispose();
			}
		}
	}

	protected virtual ValueTask DisposeAsyncCore()
	{
		MarkDisposed();
		if (!leaveOpen)
		{
			stream.Dispose();
		}

		return default(ValueTask);
	}

	/// <summary>
	/// Copies at most buffer.Length bytes of one data unit per call. Frames are read only when no
	/// unit is pending, and the read slot is released in finally on every path.
	/// </summary>
	public ValueTask < KindedValue > ReadAsync(Memory < byte > buffer, CancellationToken cancellationToken)
	{
		Guard.Ignore(this);
		BeginRead();
		return ExecuteAsync();

		async ValueTask < KindedValue > ExecuteAsync()
		{
			try
			{
				while (true)
				{
					KindedValue result;
					if (TryCopyPending(buffer.Span, out result))
					{
						return result;
					}

					(IsoTpduHeader? header, byte [] data) = await ReadFrameAsync(cancellationToken).ConfigureAwait(false);
					// False after a data unit is stored or an empty non-final unit is dropped, so
					// the loop copies or reads again; true only for a close.
					if (TryProcessFrame(header, data, out result))
					{
						return result;
					}
				}
			}
			catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex) && false)
			{
				throw;
			}
			finally
			{
				EndRead();
			}
		}
	}

	public KindedValue Read(Span < byte > buffer)
	{
		Guard.Ignore(this);
		BeginRead();
		try
		{
			KindedValue result;
			IsoTpduHeader? header;
			byte [] data;
			do
			{
				if (TryCopyPending(buffer, out result))
				{
					return result;
				}

				(header, data) = ReadFrame();
			}
			while (!TryProcessFrame(header, data, out result));

			return result;
		}
		catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex) && false)
		{
			throw;
		}
		finally
		{
			EndRead();
		}
	}

	private protected ValueTask < (IsoTpduHeader? Item1, byte [] Item2) > ReadFrameAsync(CancellationToken cancellationToken)
	{
		return ReceiveFrameAsync < AsyncStreamExtensions > (default(AsyncStreamExtensions), cancellationToken);
	}

	private protected (IsoTpduHeader? Item1, byte [] Item2) ReadFrame()
	{
		return ResponseConverter.TakeResult < (IsoTpduHeader? Item1, byte [] Item2) > (ReceiveFrameAsync < ResponseConverter > (default(ResponseConverter), CancellationToken.None));
	}

	/// <summary>
	/// Accepts only a disconnect request. Returns the byte at offset 6, plus the value of parameter
	/// code 224 from the entries after it, or null if that code is absent; if the code repeats, the
	/// later value wins.
	/// </summary>
	private protected (Byte Item1, Byte [ ] Item2) ParseTpdu(IsoTpduHeader tpdu)
	{
		if (!tpdu.IsDisconnectRequest())
		{
			throw new ArgumentException();
		}

		Int32 offset = 6;
		ReadOnlySpan<byte> span = tpdu.GetData().Span;
		Byte b = span[offset++];
		Byte[] array = null;
		ReadParameters(tpdu.GetData(), ref offset, delegate(Int32 code, ReadOnlyMemory<byte> value)
		{
			if (code == 224)
			{
				array = value.Span.ToArray();
			}
		});
		return (Item1: b, Item2: array);
	}

	/// <summary>
	/// Closed and Faulted are final, so a later close cannot overwrite a fault. Callers hold
	/// syncRoot; SetState is the locking form.
	/// </summary>
	private protected void TransitionState(ConnectionState2 newState)
	{
		ConnectionState2 current = state;
		if (current == ConnectionState2.Closed || current == ConnectionState2.Faulted)
		{
			return;
		}

		state = newState;
	}

	private protected void SetState(ConnectionState2 newState)
	{
		lock (syncRoot)
		{
			TransitionState(newState);
		}
	}

	private protected void ThrowIfDisposed()
	{
		if (isDisposed)
		{
			throw new ObjectDisposedException(GetType().FullName);
		}
	}

	/// <summary>
	/// Reads one length prefix and then the body. A clean end of stream yields a null header, which
	/// ProcessFrame reports as a close. Other failures are stored in receiveFault and fault the
	/// state before being rethrown.
	/// </summary>
	private protected async ValueTask < (IsoTpduHeader? Item1, byte [] Item2) > ReceiveFrameAsync<TAdapter>(TAdapter adapter, CancellationToken cancellationToken)
	where TAdapter : struct, IExchangeAdapter
	{
		ThrowIfReceiveFaulted();
		try
		{
			Int32? length = await ReadPayloadLengthAsync(adapter, cancellationToken).ConfigureAwait(false);
			if (!length.HasValue)
			{
				return default((IsoTpduHeader?, byte []));
			}

			(IsoTpduHeader header, byte [] data) = await ReadFrameBodyAsync(adapter, length.Value, cancellationToken).ConfigureAwait(false);
			return (header, data);
		}
		catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
		{
			receiveFault = ex;
			SetState(ConnectionState2.Faulted);
			throw;
		}
	}

	private protected async ValueTask SendBufferAsync<TAdapter>(TAdapter adapter, Byte [ ] buffer, int length, CancellationToken cancellationToken)
	where TAdapter : struct, IExchangeAdapter
	{
		ThrowIfSendFaulted();
		try
		{
			await adapter.WriteAsyncValue(stream, buffer, 0, length, cancellationToken).ConfigureAwait(false);
		}
		catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
		{
			sendFault = ex;
			SetState(ConnectionState2.Faulted);
			throw;
		}
	}

	private protected async ValueTask PumpAsync<TAdapter>(TAdapter adapter, CancellationToken cancellationToken)
	where TAdapter : struct, IExchangeAdapter
	{
		ThrowIfSendFaulted();
		try
		{
			await adapter.FlushAsyncValue(stream, cancellationToken).ConfigureAwait(false);
		}
		catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
		{
			sendFault = ex;
			SetState(ConnectionState2.Faulted);
			throw;
		}
	}

	/// <summary>
	/// Checks, in order, that the transport is not disposed, not connecting and has a size, and that
	/// no write is running, before it claims the slot. Reads use their own flag, so one read and
	/// one write may overlap.
	/// </summary>
	private void BeginWrite()
	{
		lock (syncRoot)
		{
			ThrowIfDisposed();
			if (isConnecting)
			{
				throw new InvalidOperationException(StringResources.GetString(-1445228746));
			}

			if (!tpduSize.HasValue)
			{
				throw new InvalidOperationException(StringResources.GetString(-1445230543));
			}

			if (isWriting)
			{
				throw new InvalidOperationException(StringResources.GetString(-1445230510));
			}

			isWriting = true;
		}
	}

	/// <summary>
	/// Null only when the stream ends before the first prefix byte; a prefix cut short throws from
	/// ReadSegmentAsync instead.
	/// </summary>
	private async ValueTask < int? > ReadPayloadLengthAsync<TAdapter>(TAdapter adapter, CancellationToken cancellationToken)
	where TAdapter : struct, IExchangeAdapter
	{
		try
		{
			if (!await ReadSegmentAsync(adapter, new ArraySegment < byte > (headerBuffer), true, cancellationToken).ConfigureAwait(false))
			{
				return null;
			}

			FrameHeader.ReadHeader(headerBuffer, out var length);
			return length;
		}
		catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex) && false)
		{
			throw;
		}
	}

	private void BeginRead()
	{
		lock (syncRoot)
		{
			ThrowIfDisposed();
			if (isConnecting)
			{
				throw new InvalidOperationException(StringResources.GetString(-1445228746));
			}

			if (!tpduSize.HasValue)
			{
				throw new InvalidOperationException(StringResources.GetString(-1445230543));
			}

			if (isReading)
			{
				throw new InvalidOperationException(StringResources.GetString(-1445230467));
			}

			isReading = true;
		}
	}

	/// <summary>
	/// Allows at most tpduSize + 3 bytes, or 256 before a size is set. With tpduSize 1024, a length
	/// of 1027 passes and 1028 throws ProtocolViolation.
	/// </summary>
	private void ValidateFrameLength(int length)
	{
		Int32 limit;
		int? size = tpduSize;
		if (size.HasValue)
		{
			limit = size.GetValueOrDefault() + 3;
		}
		else
		{
			limit = 256;
		}

		if (length > limit)
		{
			throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445230072), null);
		}
	}

	/// <summary>
	/// If disposal happened during this read, MarkDisposed left the pending buffer in place; it is
	/// detached under the lock and returned to the pool here.
	/// </summary>
	private void EndRead()
	{
		byte[] array = null;
		lock (syncRoot)
		{
			isReading = false;
			if (isDisposed)
			{
				array = DetachBuffer();
			}
		}

		if (array != null)
		{
			ArrayPool < byte > .Shared.Return(array, true);
		}
	}

	/// <summary>
	/// Must run under syncRoot; the caller then owns the array and returns it to the pool.
	/// </summary>
	private byte [] DetachBuffer()
	{
		Byte[] result = currentBuffer;
		currentBuffer = null;
		currentTpdu = null;
		return result;
	}

	private void ThrowIfSendFaulted()
	{
		Exception fault = sendFault;
		if (fault != null)
		{
			throw new Rfc1006Exception(Rfc1006Error.Aborted, StringResources.GetString(-1445230434), fault);
		}
	}

	private void ThrowIfReceiveFaulted()
	{
		Exception fault = receiveFault;
		if (fault != null)
		{
			throw new Rfc1006Exception(Rfc1006Error.Aborted, StringResources.GetString(-1445230296), fault);
		}
	}

	/// <summary>
	/// Copies the next bytes of the pending unit and advances currentOffset. Once the unit is used
	/// up, its buffer returns to the pool and the flag reports whether the unit ended the message.
	/// Example: a 1000-byte unit read into a 600-byte buffer gives 600 with flag false, then 400
	/// with the unit's end flag.
	/// </summary>
	private bool TryCopyPending(Span < byte > buffer, out KindedValue result)
	{
		IsoTpduHeader? pending = currentTpdu;
		if (!pending.HasValue)
		{
			result = default(KindedValue);
			return false;
		}
		ReadOnlyMemory < byte > memory = currentTpdu.Value.GetUserData();
		ReadOnlySpan < byte > span = memory.Span.Slice(currentOffset);
		ReadOnlySpan < byte > span2 = span.Slice(0, Math.Min(span.Length, buffer.Length));
		span2.CopyTo(buffer);
		currentOffset += span2.Length;
		Boolean flag = false;
		int offset = currentOffset;
		memory = currentTpdu.Value.GetUserData();
		if (offset == memory.Length)
		{
			flag = currentTpdu.Value.IsLastDataUnit();
			currentTpdu = null;
			ArrayPool < byte > .Shared.Return(currentBuffer, true);
			currentBuffer = null;
		}

		result = new KindedValue(ValueKind.Success, span2.Length, flag);
		return true;
	}

	/// <summary>
	/// Any exception here faults the receive side, so after a protocol violation every later read
	/// throws Aborted.
	/// </summary>
	private bool TryProcessFrame(IsoTpduHeader? frame, byte [ ] data, out KindedValue result)
	{
		try
		{
			return ProcessFrame(frame, data, out result);
		}
		catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
		{
			receiveFault = ex;
			SetState(ConnectionState2.Faulted);
			throw;
		}
	}

	/// <summary>
	/// Takes ownership of data. A missing unit or a disconnect request means closed; requests,
	/// confirms and unknown kinds throw; data units are stored for TryCopyPending. Every path
	/// except storing returns data to the pool.
	/// </summary>
	private bool ProcessFrame(IsoTpduHeader? frame, byte [ ] data, out KindedValue result)
	{
		// On a clean end of stream, data is null, so nothing goes back to the pool.
		if (!frame.HasValue)
		{
			SetState(ConnectionState2.Closed);
			result = new KindedValue(ValueKind.Closed, 0, true);
			return true;
		}
		if (frame.Value.IsDisconnectRequest())
		{
			ArrayPool < byte > .Shared.Return(data, true);
			SetState(ConnectionState2.Closed);
			result = new KindedValue(ValueKind.Closed, 0, true);
			return true;
		}

		if (frame.Value.IsConnectionRequest() || frame.Value.IsConnectionConfirm())
		{
			ArrayPool < byte > .Shared.Return(data, true);
			throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445230137), null);
		}

		if (frame.Value.IsData())
		{
			result = default(KindedValue);
			// An empty non-final unit carries nothing and is dropped; an empty final unit is kept
			// so the reader still sees the end of the message.
			if (frame.Value.GetUserData().Length == 0 && !frame.Value.IsLastDataUnit())
			{
				ArrayPool < byte > .Shared.Return(data, true);
				return false;
			}

			currentTpdu = frame;
			currentOffset = 0;
			currentBuffer = data;
			return false;
		}

		ArrayPool < byte > .Shared.Return(data, true);
		throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445230100), null);
	}

	/// <summary>
	/// Returns the pending buffer only when no read is running; otherwise EndRead returns it, so a
	/// running read never copies from an array already back in the pool.
	/// </summary>
	private void MarkDisposed()
	{
		byte[] array = null;
		lock (syncRoot)
		{
			isDisposed = true;
			TransitionState(ConnectionState2.Closed);
			if (!isReading)
			{
				array = DetachBuffer();
			}
		}

		if (array != null)
		{
			ArrayPool < byte > .Shared.Return(array, true);
		}
	}

	/// <summary>
	/// Each outer pass first scans forward from position to size one packet, adding units with
	/// 7-byte headers while the total stays within 1048576. A second walk over the same range then
	/// copies the bytes and fills in the headers before sending. A unit closes when it is full or
	/// when a piece marked last ends; pieces not marked last run together into one unit.
	/// </summary>
	private async ValueTask WriteFramesAsync<TAdapter>(TAdapter adapter, IReadOnlyList < (ReadOnlyMemory < Byte > Item1, Boolean Item2) > frames, CancellationToken cancellationToken)
	where TAdapter : struct, IExchangeAdapter
	{
		bool sending = false;
		try
		{
			ThrowIfSendFaulted();
			// Example: tpduSize 1024 gives 1021 payload bytes per unit; one 2500-byte piece with
			// last set becomes units of 1021, 1021 and 458 bytes, a total of 3 * 7 + 2500 = 2521,
			// and only the third header gets 128.
			Int32 maxPayload = tpduSize.Value - 3;
			Int32 headerSize = 7;
			(Int32 Item1, Int32 Item2) position = (0, 0);
			while (position.Item1 < frames.Count)
			{
				(Int32 Item1, Int32 Item2) end = position;
				Int32 total = 0;
				Int32? payload = null;
				(Int32 Item1, Int32 Item2) scan = end;
				while (scan.Item1 < frames.Count)
				{
					(ReadOnlyMemory < byte > , Boolean) frame = frames[scan.Item1];
					// scan.Item1 is the piece index and scan.Item2 the offset inside that piece;
					// count is how much of the piece still fits in the open unit.
					Int32 count = Math.Min(maxPayload - payload.GetValueOrDefault(), frame.Item1.Length - scan.Item2);
					Boolean frameEnd = scan.Item2 + count == frame.Item1.Length;
					if (frameEnd)
					{
						scan = (scan.Item1 + 1, 0);
					}
					else
					{
						scan.Item2 += count;
					}

					Boolean last = frameEnd && frame.Item2;
					// An empty piece marked last still opens a unit with no payload, so the end of
					// the message is sent.
					if (count > 0 | last)
					{
						payload = payload.GetValueOrDefault() + count;
						// When a unit would push the packet past the limit, scanning stops and end
						// stays after the last unit that fit; the next outer pass resumes there.
						if (((payload == maxPayload) | last) && !TryCommitFrame())
						{
							break;
						}
					}
				}

				// Commits a partial unit left over when the pieces run out before a full unit or a
				// last marker.
				TryCommitFrame();
				byte [] buffer = ArrayPool < byte > .Shared.Rent(total);
				try
				{
					Memory < byte > packet = buffer.AsMemory().Slice(0, total);
					Memory < byte > remaining = packet;
					Memory < byte > header = default(Memory < Byte > );
					payload = null;
					// Cuts units exactly as the scan did over the same range, so the bytes written
					// equal total.
					while (position.Item1 < end.Item1 || position.Item1 == end.Item1 && position.Item2 < end.Item2)
					{
						(ReadOnlyMemory < byte > , Boolean) frame = frames[position.Item1];
						Int32 count = Math.Min(maxPayload - payload.GetValueOrDefault(), frame.Item1.Length - position.Item2);
						ReadOnlyMemory < byte > chunk = frame.Item1.Slice(position.Item2, count);
						Boolean frameEnd = position.Item2 + count == frame.Item1.Length;
						if (frameEnd)
						{
							position = (position.Item1 + 1, 0);
						}
						else
						{
							position.Item2 += count;
						}

						Boolean last = frameEnd && frame.Item2;
						if (count > 0 | last)
						{
							if (!payload.HasValue)
							{
								payload = 0;
								// The header space is reserved at the unit's first chunk and
								// filled in by WriteFrameHeader once the unit's length is final.
								header = remaining.Slice(0, headerSize);
								remaining = remaining.Slice(headerSize);
							}

							chunk.CopyTo(remaining);
							remaining = remaining.Slice(chunk.Length);
							payload = payload + chunk.Length;
							if ((payload == maxPayload) | last)
							{
								WriteFrameHeader(last);
							}
						}
					}

					// Writes the header of a trailing partial unit without the end flag; it does
					// nothing if the last unit was already closed.
					WriteFrameHeader(false);
					if (remaining.Length != 0)
					{
						throw new InvalidOperationException(StringResources.GetString(-1445228621));
					}

					// Only failures from here on are recorded as send faults; earlier exceptions
					// leave the state unchanged.
					sending = true;
					await SendBufferAsync(adapter, buffer, packet.Length, cancellationToken).ConfigureAwait(false);

					// Writes the length prefix for 3 + payload through FrameHeader.WriteHeader,
					// then three bytes at the offset it returns; the last of these is 128 for the
					// final unit and 0 otherwise.
					void WriteFrameHeader(bool lastUnit)
					{
						if (!payload.HasValue)
						{
							return;
						}

						Int32 length = 3 + payload.Value;
						Int32 offset = FrameHeader.WriteHeader(header.Span, length);
						Span < byte > span = header.Span;
						span[offset++] = 2;
						span[offset++] = 240;
						span[offset++] = lastUnit ? (byte)128 : (byte)0;
						payload = null;
					}
				}
				finally
				{
					ArrayPool < byte > .Shared.Return(buffer, true);
				}

				// Adds the open unit to total and moves end to scan. With no open unit, it only
				// moves end, so skipped empty pieces count as consumed.
				bool TryCommitFrame()
				{
					if (!payload.HasValue)
					{
						end = scan;
						return false;
					}

					Int32 size = headerSize + payload.Value;
					if (total + size > 1048576)
					{
						return false;
					}

					total += size;
					end = scan;
					payload = null;
					return true;
				}
			}

			if (enabled)
			{
				await PumpAsync(adapter, cancellationToken).ConfigureAwait(false);
			}
		}
		catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex) & sending)
		{
			if (sendFault == null)
			{
				sendFault = ex;
			}

			SetState(ConnectionState2.Faulted);
			throw;
		}
		catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex) && false)
		{
			throw;
		}
		finally
		{
			// Frees the writer slot on every path, including exceptions thrown before any send.
			lock (syncRoot)
			{
				isWriting = false;
			}
		}
	}

	/// <summary>
	/// Reads until the segment is full or a read returns 0. With allowEmpty, a stream that ends
	/// before any byte arrives returns false; any other short read throws
	/// ConnectionClosedPrematurely. Example: 2 of the 4 prefix bytes followed by end of stream
	/// throws.
	/// </summary>
	private async ValueTask < bool > ReadSegmentAsync<TAdapter>(TAdapter adapter, ArraySegment < byte > segment, bool allowEmpty, CancellationToken cancellationToken)
	where TAdapter : struct, IExchangeAdapter
	{
		Int32 read = 0;
		Int32 count;
		while (segment.Count - read > 0 && (count = await adapter.ReadAsyncValue(stream, segment.Array ?? Array.Empty < byte > (), segment.Offset + read, segment.Count - read, cancellationToken).ConfigureAwait(false)) > 0)
		{
			read += count;
		}

		if (allowEmpty && read == 0 && segment.Count > 0)
		{
			return false;
		}

		if (read < segment.Count)
		{
			throw new Rfc1006Exception(Rfc1006Error.ConnectionClosedPrematurely, StringResources.GetString(-1445228669), null);
		}

		return true;
	}

	/// <summary>
	/// The length is checked before renting, and exactly length bytes of a possibly larger pooled
	/// array are filled. On success, the caller owns the array; on failure, it goes back to the
	/// pool here.
	/// </summary>
	private async ValueTask < (IsoTpduHeader, byte []) > ReadFrameBodyAsync<TAdapter>(TAdapter adapter, int length, CancellationToken cancellationToken)
	where TAdapter : struct, IExchangeAdapter
	{
		ValidateFrameLength(length);
		// A zero length still yields a header and a rented array, so ProcessFrame handles it like
		// any other frame.
		if (length == 0)
		{
			return (new IsoTpduHeader(ReadOnlyMemory < byte > .Empty), ArrayPool < byte > .Shared.Rent(0));
		}

		await adapter.WaitForDataAsync(stream, cancellationToken).ConfigureAwait(false);
		byte [] buffer = ArrayPool < byte > .Shared.Rent(length);
		try
		{
			ArraySegment < byte > segment = new ArraySegment < byte > (buffer, 0, length);
			await ReadSegmentAsync(adapter, segment, false, cancellationToken).ConfigureAwait(false);
			return (new IsoTpduHeader(segment), buffer);
		}
		catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
		{
			ArrayPool < byte > .Shared.Return(buffer, true);
			throw;
		}
	}
}
