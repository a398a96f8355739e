/*
 * Sends and receives messages over one readable, writable stream by cutting them into
 * length-prefixed chunks and rebuilding reads from those chunks. A write goes through BeginWrite
 * and then WriteFramesCoreAsync, which plans batches of chunks up to 1 MiB, fills a pooled buffer
 * with headers and payload, sends it and may flush. A read goes through BeginRead and then a loop
 * that drains the buffered current frame, or else reads one more chunk and sorts it by marker.
 * SyncRoot guards the state, the in-progress flags and disposal, so only one read and one write
 * can run at a time. Synchronous and asynchronous callers share the same generic code and differ
 * only in the adapter struct they pass.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

internal abstract partial class FramedStream : IDisposable {
	/// <summary>
	/// Reports whether every write call ends with a flush of the base stream. The field is
	/// volatile, so it is read without SyncRoot.
	/// </summary>
	public bool IsActive()
	{
		return flushAfterWrite;
	}

	/// <summary>
	/// Turns the flush after each write on or off. The next WriteFramesCoreAsync that reaches its
	/// flush step uses the new value.
	/// </summary>
	public void IsActive(bool value)
	{
		flushAfterWrite = value;
	}

	public Stream GetBaseStream()
	{
		return BaseStream;
	}

	/// <summary>
	/// Null here means BeginRead and BeginWrite reject every call.
	/// </summary>
	public int? GetMaxFrameSize()
	{
		lock (SyncRoot)
		{
			return MaxFrameSize;
		}
	}

	internal ExchangeState GetState()
	{
		lock (SyncRoot)
		{
			return CurrentState;
		}
	}

	public int GetBufferSize()
	{
		return BufferSize;
	}

	/// <summary>
	/// Walks type-length-value elements from offset to the end of data. Each element is one id
	/// byte, one length byte (so a value is 0 to 255 bytes), then the value, and each value slice
	/// goes to elementAction. EnsureLength is called before both reads. Because offset is passed by
	/// ref, the caller sees where the walk stopped. Example: bytes 01 02 AA BB 05 00 give element 1
	/// with AA BB and element 5 with an empty value.
	/// </summary>
	private protected static void ParseFrames(ReadOnlyMemory<byte> data, ref int offset, Action<int, ReadOnlyMemory<byte>> elementAction)
	{
		while (offset < data.Length)
		{
			SpanExtensions.EnsureLength(data.Span, offset + 2);
			int elementId = data.Span[offset++];
			int length = data.Span[offset++];
			SpanExtensions.EnsureLength(data.Span, offset + length);
			ReadOnlyMemory<byte> value = data.Slice(offset, length);
			offset += length;
			elementAction(elementId, value);
		}
	}

	/// <summary>
	/// Wraps one value in a one-element list. With multi set, the last chunk of this value is
	/// closed with flag byte 128.
	/// </summary>
	public ValueTask WriteFrameAsync(ReadOnlyMemory<byte> value, bool multi, CancellationToken ct)
	{
		return WriteFramesAsync(new (ReadOnlyMemory<byte>, bool)[] { (value, multi) }, ct);
	}

	/// <summary>
	/// BeginWrite must succeed before the core runs, because the core's finally is what clears
	/// WriteInProgress.
	/// </summary>
	internal ValueTask WriteFramesAsync(IReadOnlyList<(ReadOnlyMemory<byte> Value, bool Multi)> frame, CancellationToken ct)
	{
		Sink.Consume(this);
		BeginWrite();
		return WriteFramesCoreAsync(default(StreamIo), frame, ct);
	}

	public void WriteFrame(ReadOnlyMemory<byte> value, bool multi)
	{
		(ReadOnlyMemory<byte>, bool)[] frame = new (ReadOnlyMemory<byte>, bool)[] { (value, multi) };
		WriteFrames(frame);
	}

	/// <summary>
	/// Runs the same core with StreamAdapter and blocks on it through StreamAdapter.Wait, with no
	/// cancellation.
	/// </summary>
	internal void WriteFrames(IReadOnlyList<(ReadOnlyMemory<byte> Value, bool Multi)> frame)
	{
		Sink.Consume(this);
		BeginWrite();
		StreamAdapter.Wait(WriteFramesCoreAsync(default(StreamAdapter), frame, CancellationToken.None));
	}

	/// <summary>
	/// Fills buffer from at most one frame per call. Bytes left in the current frame are copied
	/// first; otherwise chunks are read until one gives data or a close. The result is either a
	/// Data result with the byte count and completed flag, or a Close result.
	/// </summary>
	public ValueTask<Allocation> ReadAsync(Memory<byte> buffer, CancellationToken ct)
	{
		Sink.Consume(this);
		BeginRead();
		return ReadCoreAsync();

		async ValueTask<Allocation> ReadCoreAsync()
		{
			try
			{
				// Each pass that does not return has either stored a new current frame or dropped
				// an empty one, so the next TryCopyPending sees the new frame.
				while (true)
				{
					if (TryCopyPending(buffer.Span, out var result))
					{
						return result;
					}

					var (header, body) = await ReadChunkAsync(ct).ConfigureAwait(continueOnCapturedContext: false);
					if (TryProcessChunk(header, body, out result))
					{
						return result;
					}
				}
			}
			catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
			{
				throw;
			}
			finally
			{
				// Runs on every exit, including exceptions, so ReadInProgress is always released.
				EndRead();
			}
		}
	}

	/// <summary>
	/// Blocking twin of ReadAsync with the same loop. The header and body from ReadChunk are handled the
	/// same way as in the async path.
	/// </summary>
	public Allocation Read(Span<byte> buffer)
	{
		Sink.Consume(this);
		BeginRead();
		try
		{
			while (true)
			{
				if (TryCopyPending(buffer, out var result))
				{
					return result;
				}

				(FrameHeader?, byte[]) tuple = ReadChunk();
				FrameHeader? header = tuple.Item1;
				byte[] body = tuple.Item2;
				if (TryProcessChunk(header, body, out result))
				{
					return result;
				}
			}
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
		finally
		{
			EndRead();
		}
	}

	public void Dispose()
	{
		Dispose2(true);
		GC.SuppressFinalize(this);
	}

	/// <summary>
	/// DisposeAsyncCore already does all the cleanup. Dispose2(false) does nothing in this class,
	/// so the stream is disposed once.
	/// </summary>
	public async ValueTask DisposeAsync()
	{
		await DisposeAsyncCore().ConfigureAwait(continueOnCapturedContext: false);
		Dispose2(false);
		GC.SuppressFinalize(this);
	}

	protected virtual void Dispose2(bool disposing)
	{
		if (disposing)
		{
			MarkDisposed();
			if (!leaveOpen)
			{
				BaseStream.Dispose();
			}
		}
	}

	protected virtual ValueTask DisposeAsyncCore()
	{
		MarkDisposed();
		if (!leaveOpen)
		{
			BaseStream.Dispose();
		}

		return default(ValueTask);
	}

	private protected ValueTask<(FrameHeader? header, byte[] body)> ReadChunkAsync(CancellationToken ct)
	{
		return ReadChunkAsync(default(StreamIo), ct);
	}

	/// <summary>
	/// Accepts only a header with the 0x80 marker, which ProcessChunk treats as a close, and throws
	/// for anything else. The byte at position 6 of HeaderBytes() is returned as function, and the elements
	/// after it are parsed by ParseFrames. data stays null unless holder.KeepAdditionalInfo sets Payload during
	/// parsing.
	/// </summary>
	private protected (byte function, byte[] data) UnpackChunk(FrameHeader value)
	{
		PayloadHolder holder = new PayloadHolder();
		if (!value.IsType80Marker())
		{
			throw new ArgumentException();
		}

		int offset = 6;
		ReadOnlySpan<byte> span = value.HeaderBytes().Span;
		byte item = span[offset++];
		holder.Payload = null;
		ParseFrames(value.HeaderBytes(), ref offset, holder.KeepAdditionalInfo);
		return (function: item, data: holder.Payload);
	}

	/// <summary>
	/// Closed and Aborted are final, so later calls are ignored once either is reached. The caller
	/// must already hold SyncRoot, as MarkDisposed does; otherwise use SetStateLocked.
	/// </summary>
	private protected void SetState(ExchangeState value)
	{
		ExchangeState current = CurrentState;
		if (current == ExchangeState.Closed || current == ExchangeState.Aborted)
		{
			return;
		}

		CurrentState = value;
	}

	private protected void SetStateLocked(ExchangeState value)
	{
		lock (SyncRoot)
		{
			SetState(value);
		}
	}

	private protected void ThrowIfDisposed()
	{
		if (IsDisposed)
		{
			throw new ObjectDisposedException(GetType().FullName);
		}
	}

	/// <summary>
	/// Reads the length header, then the payload. A null length means the stream ended before any
	/// header byte and gives a null header. A failure caught here is stored in readException and
	/// aborts the exchange, so later chunk reads throw at ThrowIfReadFaulted.
	/// </summary>
	private protected async ValueTask<(FrameHeader? header, byte[] body)> ReadChunkAsync<TAdapter>(TAdapter adapter, CancellationToken ct) where TAdapter : struct, IAsyncStreamIO
	{
		ThrowIfReadFaulted();
		try
		{
			int? length = await ReadLengthAsync(adapter, ct).ConfigureAwait(continueOnCapturedContext: false);
			if (!length.HasValue)
			{
				return default((FrameHeader?, byte[]));
			}

			var (header, body) = await ReadPayloadAsync(adapter, length.Value, ct).ConfigureAwait(continueOnCapturedContext: false);
			return (header, body);
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
		{
			readException = ex;
			SetStateLocked(ExchangeState.Aborted);
			throw;
		}
	}

	/// <summary>
	/// Uses the same fault pattern on the write side. A stored writeException makes later writes
	/// and flushes throw.
	/// </summary>
	private protected async ValueTask WriteChunkAsync<TAdapter>(TAdapter adapter, byte[] data, int length, CancellationToken ct) where TAdapter : struct, IAsyncStreamIO
	{
		ThrowIfWriteFaulted();
		try
		{
			await adapter.WriteAsync(BaseStream, data, 0, length, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
		{
			writeException = ex;
			SetStateLocked(ExchangeState.Aborted);
			throw;
		}
	}

	private protected async ValueTask FlushAsync<TAdapter>(TAdapter adapter, CancellationToken ct) where TAdapter : struct, IAsyncStreamIO
	{
		ThrowIfWriteFaulted();
		try
		{
			await adapter.WriteAsync(BaseStream, ct).ConfigureAwait(continueOnCapturedContext: false);
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
		{
			writeException = ex;
			SetStateLocked(ExchangeState.Aborted);
			throw;
		}
	}

	/// <summary>
	/// The checks and the WriteInProgress claim sit under one lock, so two writers cannot both
	/// pass.
	/// </summary>
	private void BeginWrite()
	{
		lock (SyncRoot)
		{
			ThrowIfDisposed();
			if (IsFaulted)
			{
				throw new InvalidOperationException(StringTable.aqh(1156716660));
			}

			int? maxFrameSize = MaxFrameSize;
			if (!maxFrameSize.HasValue)
			{
				throw new InvalidOperationException(StringTable.aqh(1156718459));
			}

			if (WriteInProgress)
			{
				throw new InvalidOperationException(StringTable.aqh(1156718360));
			}

			WriteInProgress = true;
		}
	}

	/// <summary>
	/// Same checks as BeginWrite for the read side. The ReadInProgress claim also limits
	/// headerBuffer and the current frame to one reader.
	/// </summary>
	private void BeginRead()
	{
		lock (SyncRoot)
		{
			ThrowIfDisposed();
			if (IsFaulted)
			{
				throw new InvalidOperationException(StringTable.aqh(1156716660));
			}

			int? maxFrameSize = MaxFrameSize;
			if (!maxFrameSize.HasValue)
			{
				throw new InvalidOperationException(StringTable.aqh(1156718459));
			}

			if (ReadInProgress)
			{
				throw new InvalidOperationException(StringTable.aqh(1156718399));
			}

			ReadInProgress = true;
		}
	}

	/// <summary>
	/// If disposal happened during this read, MarkDisposed skipped the frame buffer because it was
	/// in use, so it is released here. The array goes back to the pool outside the lock.
	/// </summary>
	private void EndRead()
	{
		byte[] array = null;
		lock (SyncRoot)
		{
			ReadInProgress = false;
			if (IsDisposed)
			{
				array = ReleaseCurrentFrame();
			}
		}

		if (array != null)
		{
			ArrayPool<byte>.Shared.Return(array, true);
		}
	}

	/// <summary>
	/// The caller must hold SyncRoot. It owns the returned array, which may be null.
	/// </summary>
	private byte[] ReleaseCurrentFrame()
	{
		byte[] array = currentFrameBuffer;
		currentFrameBuffer = null;
		currentFrame = null;
		return array;
	}

	private void ThrowIfWriteFaulted()
	{
		Exception ex = writeException;
		if (ex != null)
		{
			throw new ProtocolIOException(ErrorCode.Faulted, StringTable.aqh(1156718300), ex);
		}
	}

	private void ThrowIfReadFaulted()
	{
		Exception ex = readException;
		if (ex != null)
		{
			throw new ProtocolIOException(ErrorCode.Faulted, StringTable.aqh(1156718194), ex);
		}
	}

	/// <summary>
	/// Copies as much of the current frame as fits, starting at currentFrameOffset. Once the frame
	/// is used up, completed takes its mask bit and the pooled buffer is returned. Example: a
	/// 10-byte payload read with a 4-byte buffer gives 4, then 4, then 2 with completed set. An
	/// empty payload that carries the mask bit gives one 0-byte result with completed true.
	/// </summary>
	private bool TryCopyPending(Span<byte> buffer, out Allocation value)
	{
		FrameHeader? pending = currentFrame;
		if (!pending.HasValue)
		{
			value = default(Allocation);
			return false;
		}

		ReadOnlyMemory<byte> payload = currentFrame.Value.UserData();
		ReadOnlySpan<byte> remaining = payload.Span.Slice(currentFrameOffset);
		ReadOnlySpan<byte> chunk = remaining.Slice(0, Math.Min(remaining.Length, buffer.Length));
		chunk.CopyTo(buffer);
		currentFrameOffset += chunk.Length;
		bool completed = false;
		if (currentFrameOffset == currentFrame.Value.UserData().Length)
		{
			completed = currentFrame.Value.HasMaskBit();
			currentFrame = null;
			ArrayPool<byte>.Shared.Return(currentFrameBuffer, true);
			currentFrameBuffer = null;
		}

		value = new Allocation(Kind.Data, chunk.Length, completed);
		return true;
	}

	/// <summary>
	/// Stores any caught failure, including ProcessChunk's protocol errors, as readException and
	/// aborts the exchange.
	/// </summary>
	private bool TryProcessChunk(FrameHeader? header, byte[] body, out Allocation value)
	{
		try
		{
			return ProcessChunk(header, body, out value);
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
		{
			readException = ex;
			SetStateLocked(ExchangeState.Aborted);
			throw;
		}
	}

	/// <summary>
	/// Sorts one chunk by its header marker and takes ownership of body, returning it to the pool
	/// except in the no-header case and for a kept data frame. No header means a clean end of
	/// stream, and the 0x80 marker means a close; both set Closed. E0 and D0 markers and unknown
	/// types are protocol errors. An F0 frame becomes the current frame and false is returned so
	/// the loop copies from it, unless the frame is empty and lacks the mask bit, in which case it
	/// is dropped.
	/// </summary>
	private bool ProcessChunk(FrameHeader? header, byte[] body, out Allocation value)
	{
		if (!header.HasValue)
		{
			SetStateLocked(ExchangeState.Closed);
			value = new Allocation(Kind.Close, 0, true);
			return true;
		}

		if (header.Value.IsType80Marker())
		{
			ArrayPool<byte>.Shared.Return(body, true);
			SetStateLocked(ExchangeState.Closed);
			value = new Allocation(Kind.Close, 0, true);
			return true;
		}

		if (header.Value.IsTypeE0Marker() || header.Value.IsTypeD0Marker())
		{
			ArrayPool<byte>.Shared.Return(body, true);
			throw new ProtocolIOException(ErrorCode.ProtocolError, StringTable.aqh(1156718053), null);
		}

		if (header.Value.IsTypeF0Marker())
		{
			value = default(Allocation);
			if (header.Value.UserData().Length == 0 && !header.Value.HasMaskBit())
			{
				ArrayPool<byte>.Shared.Return(body, true);
				return false;
			}

			currentFrame = header;
			currentFrameOffset = 0;
			currentFrameBuffer = body;
			return false;
		}

		ArrayPool<byte>.Shared.Return(body, true);
		throw new ProtocolIOException(ErrorCode.ProtocolError, StringTable.aqh(1156717966), null);
	}

	/// <summary>
	/// The frame buffer is released now only if no read is running; otherwise EndRead releases it.
	/// </summary>
	private void MarkDisposed()
	{
		byte[] array = null;
		lock (SyncRoot)
		{
			IsDisposed = true;
			SetState(ExchangeState.Closed);
			if (!ReadInProgress)
			{
				array = ReleaseCurrentFrame();
			}
		}

		if (array != null)
		{
			ArrayPool<byte>.Shared.Return(array, true);
		}
	}

	/// <summary>
	/// Each outer pass plans a batch starting at position, then builds the batch and sends it.
	/// Planning cuts pieces of at most maxPayload minus the bytes already in the open chunk, so
	/// consecutive items share a chunk. A chunk closes when it holds maxPayload bytes or when an
	/// item with Multi set ends.
	/// </summary>
	private async ValueTask WriteFramesCoreAsync<TAdapter>(TAdapter adapter, IReadOnlyList<(ReadOnlyMemory<byte> Value, bool Multi)> frame, CancellationToken ct) where TAdapter : struct, IAsyncStreamIO
	{
		// sending turns true just before the first send, so failures while planning or building do
		// not abort the exchange.
		bool sending = false;
		try
		{
			try
			{
				ThrowIfWriteFaulted();
				// Three bytes of MaxFrameSize go to the fixed fields that WriteChunkHeader writes.
				// Example: MaxFrameSize 10 gives payloads of up to 7 bytes.
				int maxPayload = MaxFrameSize.Value - 3;
				ChunkLimit<TAdapter> limit = default(ChunkLimit<TAdapter>);
				// Header bytes reserved at the start of every chunk.
				limit.Limit = 7;
				(int Index, int Offset) position = (0, 0);
				while (position.Index < frame.Count)
				{
					ChunkCursor<TAdapter> cursor = default(ChunkCursor<TAdapter>);
					cursor.EndCursor = position;
					cursor.ByteCount = 0;
					cursor.Pending = null;
					cursor.Cursor = cursor.EndCursor;
					while (cursor.Cursor.Index < frame.Count)
					{
						(ReadOnlyMemory<byte> Value, bool Multi) item = frame[cursor.Cursor.Index];
						// Example with maxPayload 7 and one 10-byte item with Multi set: the first
						// piece is 7 bytes and closes a chunk (ByteCount 14). The second piece is
						// 3 bytes, ends the item and closes a final chunk (ByteCount 24).
						int size = Math.Min(maxPayload - cursor.Pending.GetValueOrDefault(), item.Value.Length - cursor.Cursor.Offset);
						bool frameDone = cursor.Cursor.Offset + size == item.Value.Length;
						if (frameDone)
						{
							cursor.Cursor = (cursor.Cursor.Index + 1, 0);
						}
						else
						{
							cursor.Cursor.Offset += size;
						}

						bool final = frameDone && item.Multi;
						// Empty pieces are skipped, but an empty item with Multi set still opens
						// and closes a chunk that carries only the flag.
						if (size > 0 || final)
						{
							cursor.Pending = cursor.Pending.GetValueOrDefault() + size;
							// A failed commit means the batch is full. EndCursor stays at the last
							// committed chunk, and the rest goes in the next outer pass.
							if ((cursor.Pending == maxPayload || final) && !TryCommitChunk(ref limit, ref cursor))
							{
								break;
							}
						}
					}

					// Commits a trailing chunk that is neither full nor final. With no chunk open,
					// it only moves EndCursor; after a full batch it fails again and changes
					// nothing.
					TryCommitChunk(ref limit, ref cursor);
					// Rent may return a larger array, so chunk is cut to exactly ByteCount.
					byte[] buffer = ArrayPool<byte>.Shared.Rent(cursor.ByteCount);
					try
					{
						Memory<byte> chunk = buffer.AsMemory().Slice(0, cursor.ByteCount);
						Memory<byte> remaining = chunk;
						BufferSlot<TAdapter> slot = default(BufferSlot<TAdapter>);
						cursor.Pending = null;
						// Repeats the planning cuts exactly, from position up to EndCursor, so the
						// bytes written match ByteCount.
						while (position.Index < cursor.EndCursor.Index || (position.Index == cursor.EndCursor.Index && position.Offset < cursor.EndCursor.Offset))
						{
							(ReadOnlyMemory<byte> Value, bool Multi) item = frame[position.Index];
							int size = Math.Min(maxPayload - cursor.Pending.GetValueOrDefault(), item.Value.Length - position.Offset);
							ReadOnlyMemory<byte> part = item.Value.Slice(position.Offset, size);
							bool frameDone = position.Offset + size == item.Value.Length;
							if (frameDone)
							{
								position = (position.Index + 1, 0);
							}
							else
							{
								position.Offset += size;
							}

							bool final = frameDone && item.Multi;
							if (size > 0 || final)
							{
								if (!cursor.Pending.HasValue)
								{
									cursor.Pending = 0;
									// The header slot is reserved when a chunk opens and filled
									// only when it closes, because the length is known only then.
									slot.Memory = remaining.Slice(0, limit.Limit);
									remaining = remaining.Slice(limit.Limit);
								}

								part.CopyTo(remaining);
								remaining = remaining.Slice(part.Length);
								cursor.Pending = cursor.Pending + part.Length;
								if (cursor.Pending == maxPayload || final)
								{
									WriteChunkHeader(final, ref cursor, ref slot);
								}
							}
						}

						// Writes the header of a trailing chunk that was neither full nor final,
						// with flag byte 0.
						WriteChunkHeader(false, ref cursor, ref slot);
						// Any unfilled byte means planning and building disagreed. This throws
						// before the batch is sent.
						if (remaining.Length != 0)
						{
							throw new InvalidOperationException(StringTable.aqh(1156718585));
						}

						sending = true;
						await WriteChunkAsync(adapter, buffer, chunk.Length, ct).ConfigureAwait(continueOnCapturedContext: false);
					}
					finally
					{
						// The rented array is cleared and returned even when the send fails.
						ArrayPool<byte>.Shared.Return(buffer, true);
					}
				}

				if (flushAfterWrite)
				{
					await FlushAsync(adapter, ct).ConfigureAwait(continueOnCapturedContext: false);
				}
			}
			catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) & sending)
			{
				// WriteChunkAsync and FlushAsync store their own failure first, and this keeps
				// that first exception.
				if (writeException == null)
				{
					writeException = ex;
				}

				SetStateLocked(ExchangeState.Aborted);
				throw;
			}
			catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
			{
				throw;
			}
		}
		finally
		{
			lock (SyncRoot)
			{
				WriteInProgress = false;
			}
		}
	}

	/// <summary>
	/// Reads until buffer is full or a read returns 0 or less. With allowZeroLength, a stream that
	/// ends before the first byte returns false as a clean end. Any other shortfall, such as 2 of 4
	/// header bytes, throws EndOfStream.
	/// </summary>
	private async ValueTask<bool> ReadExactlyAsync<TAdapter>(TAdapter adapter, ArraySegment<byte> buffer, bool allowZeroLength, CancellationToken ct) where TAdapter : struct, IAsyncStreamIO
	{
		int total = 0;
		while (buffer.Count - total > 0)
		{
			int read = await adapter.ReadAsync(BaseStream, buffer.Array ?? Array.Empty<byte>(), buffer.Offset + total, buffer.Count - total, ct).ConfigureAwait(continueOnCapturedContext: false);
			if (read <= 0)
			{
				break;
			}

			total += read;
		}

		if (allowZeroLength && total == 0 && buffer.Count > 0)
		{
			return false;
		}

		if (total < buffer.Count)
		{
			throw new ProtocolIOException(ErrorCode.EndOfStream, StringTable.aqh(1156716585), null);
		}

		return true;
	}

	private async ValueTask<int?> ReadLengthAsync<TAdapter>(TAdapter adapter, CancellationToken ct) where TAdapter : struct, IAsyncStreamIO
	{
		try
		{
			// headerBuffer is shared across reads, which relies on the single-reader rule from
			// BeginRead.
			if (!await ReadExactlyAsync(adapter, new ArraySegment<byte>(headerBuffer), true, ct).ConfigureAwait(continueOnCapturedContext: false))
			{
				return null;
			}

			FrameCodec.ReadHeader(headerBuffer, out int length);
			return length;
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
		{
			throw;
		}
	}

	/// <summary>
	/// Checks the length before renting. A zero length gives an empty header with a zero-length
	/// rented array, so callers can return body on every path. Only the first length bytes of the
	/// possibly longer array are read and wrapped. On failure the array goes back before the
	/// rethrow; on success the caller owns it.
	/// </summary>
	private async ValueTask<(FrameHeader value, byte[] body)> ReadPayloadAsync<TAdapter>(TAdapter adapter, int length, CancellationToken ct) where TAdapter : struct, IAsyncStreamIO
	{
		ValidateLength(length);
		if (length == 0)
		{
			return (new FrameHeader(ReadOnlyMemory<byte>.Empty), ArrayPool<byte>.Shared.Rent(0));
		}

		await adapter.ReadAsync(BaseStream, ct).ConfigureAwait(continueOnCapturedContext: false);
		byte[] array = ArrayPool<byte>.Shared.Rent(length);
		try
		{
			ArraySegment<byte> segment = new ArraySegment<byte>(array, 0, length);
			await ReadExactlyAsync(adapter, segment, false, ct).ConfigureAwait(continueOnCapturedContext: false);
			return (new FrameHeader(segment), array);
		}
		catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
		{
			ArrayPool<byte>.Shared.Return(array, true);
			throw;
		}
	}

	/// <summary>
	/// Accepts up to MaxFrameSize + 3 bytes, or 256 when no size is set. A writer with the same
	/// MaxFrameSize writes at most 3 + maxPayload, which equals MaxFrameSize.
	/// </summary>
	private void ValidateLength(int length)
	{
		int limit = MaxFrameSize.HasValue ? MaxFrameSize.GetValueOrDefault() + 3 : 256;
		if (length > limit)
		{
			throw new ProtocolIOException(ErrorCode.ProtocolError, StringTable.aqh(1156717906), null);
		}
	}

	/// <summary>
	/// Adds the open chunk, header slot plus payload, to the batch and moves EndCursor to Cursor.
	/// If that would take the batch past 1048576 bytes, nothing changes and false is returned. With
	/// no open chunk, it only moves EndCursor and returns false.
	/// </summary>
	private static bool TryCommitChunk<TAdapter>(ref ChunkLimit<TAdapter> options, ref ChunkCursor<TAdapter> state) where TAdapter : struct, IAsyncStreamIO
	{
		if (!state.Pending.HasValue)
		{
			state.EndCursor = state.Cursor;
			return false;
		}

		int size = options.Limit + state.Pending.Value;
		if (state.ByteCount + size > 1048576)
		{
			return false;
		}

		state.ByteCount += size;
		state.EndCursor = state.Cursor;
		state.Pending = null;
		return true;
	}

	/// <summary>
	/// Closes the open chunk, if any. The codec writes the length 3 + payload, followed by bytes 2
	/// and 240, then a flag byte of 128 when hasMoreFragments is set or 0 otherwise.
	/// </summary>
	private static void WriteChunkHeader<TAdapter>(bool hasMoreFragments, ref ChunkCursor<TAdapter> state, ref BufferSlot<TAdapter> output) where TAdapter : struct, IAsyncStreamIO
	{
		if (state.Pending.HasValue)
		{
			int length = 3 + state.Pending.Value;
			int index = FrameCodec.WriteHeader(output.Memory.Span, length);
			output.Memory.Span[index++] = 2;
			output.Memory.Span[index++] = 240;
			output.Memory.Span[index++] = (byte)(hasMoreFragments ? 128u : 0u);
			state.Pending = null;
		}
	}

	private sealed partial class PayloadHolder
	{
		/// <summary>
		/// Reset to null by UnpackChunk before parsing and read back after.
		/// </summary>
		public byte[] Payload;
	}

	[StructLayout(LayoutKind.Auto)]
	private struct BufferSlot<T0> where T0 : struct, IAsyncStreamIO
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public Memory<byte> Memory;
	}

	/// <summary>
	/// Pending is the payload in the open chunk (null when none is open). Cursor is the scan
	/// position, EndCursor the position after the last committed chunk, and ByteCount the batch
	/// size so far.
	/// </summary>
	[StructLayout(LayoutKind.Auto)]
	private struct ChunkCursor<T0> where T0 : struct, IAsyncStreamIO
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int? Pending;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public (int Index, int Offset) EndCursor;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public (int Index, int Offset) Cursor;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int ByteCount;
	}

	[StructLayout(LayoutKind.Auto)]
	private struct ChunkLimit<T0> where T0 : struct, IAsyncStreamIO
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public int Limit;
	}

	/// <summary>
	/// Guards the state, the flags, disposal and the current frame. Pool returns happen outside it.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected readonly object SyncRoot;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected readonly Stream BaseStream;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected readonly int BufferSize;

	/// <summary>
	/// Must be set before any read or write, and it also caps incoming chunk lengths.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected int? MaxFrameSize;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected bool IsFaulted;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected bool WriteInProgress;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected bool ReadInProgress;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected bool IsDisposed;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected ExchangeState CurrentState;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private protected bool IsFlushPending;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly bool leaveOpen;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private volatile bool flushAfterWrite;

	/// <summary>
	/// The data frame being drained across reads, with currentFrameOffset as its progress.
	/// currentFrameBuffer is the pooled array behind it and is returned once, either when drained
	/// or at disposal.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private FrameHeader? currentFrame;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int currentFrameOffset;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private byte[] currentFrameBuffer;

	/// <summary>
	/// Once set, every later chunk read throws.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Exception readException;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Exception writeException;

	/// <summary>
	/// Holds the 4-byte length header of each incoming chunk.
	/// </summary>
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly byte[] headerBuffer = new byte[4];

	/// <summary>
	/// Rejects a stream that cannot both read and write. Flushing after each write stays on until
	/// IsActive(false) is called.
	/// </summary>
	private protected FramedStream(Stream connection, int frameBufferLength = 8192, bool keepConnectionOpen = false)
	{
		ArgumentGuard.ValidateNotNull(connection, StringTable.aqh(1156718476), false);
		SizeValidator.ValidateBufferSize(frameBufferLength, StringTable.aqh(1156716020));
		if (!connection.CanRead || !connection.CanWrite)
		{
			throw new ArgumentException(StringTable.aqh(1156718499));
		}

		this.BaseStream = connection;
		this.BufferSize = frameBufferLength;
		this.leaveOpen = keepConnectionOpen;
		this.SyncRoot = new object();
		this.flushAfterWrite = true;
	}

	/// <summary>
	/// Blocking twin of ReadChunkAsync: the same core, run with StreamAdapter.
	/// </summary>
	private (FrameHeader?, byte[]) ReadChunk()
	{
		return StreamAdapter.Wait(ReadChunkAsync(default(StreamAdapter), CancellationToken.None));
	}

	private sealed partial class PayloadHolder
	{
		/// <summary>
		/// Keeps the value of the additional-information element (224) of a disconnect header.
		/// </summary>
		public void KeepAdditionalInfo(int type, ReadOnlyMemory<byte> value)
		{
			if (type == 224)
			{
				Payload = value.ToArray();
			}
		}
	}
}
