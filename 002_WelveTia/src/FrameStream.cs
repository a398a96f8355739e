/*
 * Opens a connection over a framed stream with one request-and-reply exchange. ValidateRequest
 * sizes and checks the request, BeginRequest claims the stream under SyncRoot, and the generic
 * SendRequestAsync writes the request, reads one reply, and then either throws a
 * ProtocolIOException or returns a PlcResponse. The negotiated frame size comes from a size
 * exponent the peer may send back, bounded by this stream's BufferSize. The final block records
 * the outcome in shared state: MaxFrameSize on success, IsFlushPending on failure. Either one
 * makes every later call throw, so each stream gets exactly one attempt.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Globalization;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal sealed class FrameStream : FramedStream
{
  public FrameStream(Stream stream, int bufferSize = 8192, bool leaveOpen = false)
    : base(stream, bufferSize, leaveOpen)
  {
  }

  /// <summary>
  /// Computes the request length without touching stream state, so bad input is rejected before the
  /// stream is claimed. The 7 fixed bytes are the ones written after the header in
  /// SendRequestAsync. Each payload adds a tag byte and a length byte, and a size field adds 3
  /// more. Example: BufferSize 8192 with two 20-byte payloads gives 7 + 22 + 22 + 3 = 54, under the
  /// 128 limit.
  /// </summary>
  internal static void ValidateRequest(
    int bufferSize,
    ReadOnlyMemory<byte>? firstPayload,
    ReadOnlyMemory<byte>? secondPayload,
    int sequenceNumber,
    out int requestLength,
    out bool includeSelector)
  {
    SizeValidator.ValidateBufferSize(bufferSize, StringTable.Get(1156716020));
    // Each payload must fit the single length byte written for it; a null payload counts as zero
    // length and adds no field later.
    if ((firstPayload.HasValue ? firstPayload.GetValueOrDefault().Length : 0) > 248
        || (secondPayload.HasValue ? secondPayload.GetValueOrDefault().Length : 0) > 248)
      throw new ArgumentException(StringTable.Get(1156716005));
    // The sequence number is written as an unsigned 16-bit value and must match the echo in the
    // reply.
    if (sequenceNumber < 0 || sequenceNumber > (int) ushort.MaxValue)
      throw new ArgumentOutOfRangeException(StringTable.Get(1156715909));
    requestLength = 7;
    if (firstPayload.HasValue)
      requestLength = requestLength + (2 + firstPayload.Value.Length);
    if (secondPayload.HasValue)
      requestLength = requestLength + (2 + secondPayload.Value.Length);
    includeSelector = false;
    // No size field is sent when BufferSize equals 65531, the same value the reply parsing assumes
    // when no size field comes back.
    if (bufferSize != 65531)
    {
      requestLength = requestLength + 3;
      includeSelector = true;
    }
    // Payloads that each pass the 248 check can still fail here, since the whole request must stay
    // within 128 bytes.
    if (requestLength > 128)
      throw new ArgumentException(StringTable.Get(1156715954));
  }

  /// <summary>
  /// Null options send no payloads and sequence number 1. Validation and claiming of the stream run
  /// synchronously, so argument and state errors throw from this call rather than from the returned
  /// task.
  /// </summary>
  public ValueTask<PlcResponse> SendRequestAsync(RequestOptions options, CancellationToken ct)
  {
    Sink.Consume(this);
    ReadOnlyMemory<byte>? firstPayload = options?.GetSendPayload();
    ReadOnlyMemory<byte>? secondPayload = options?.GetReceivePayload();
    int sequenceNumber = options?.GetPayloadLimit() ?? 1;
    int requestLength;
    bool includeSelector;
    this.BeginRequest(firstPayload, secondPayload, sequenceNumber, out requestLength, out includeSelector);
    return this.SendRequestAsync<StreamIo>(default (StreamIo), firstPayload, secondPayload, sequenceNumber, requestLength, includeSelector, ct);
  }

  private void BeginRequest(
    ReadOnlyMemory<byte>? firstPayload,
    ReadOnlyMemory<byte>? secondPayload,
    int sequenceNumber,
    out int requestLength,
    out bool includeSelector)
  {
    FrameStream.ValidateRequest(this.BufferSize, firstPayload, secondPayload, sequenceNumber, out requestLength, out includeSelector);
    // The checks and the flag change share one lock, so two concurrent callers cannot both pass.
    lock (this.SyncRoot)
    {
      this.ThrowIfDisposed();
      // IsFaulted acts as an in-progress flag: it is set below and cleared in the exchange's
      // finally block, so a second request while one runs is refused.
      if (this.IsFaulted)
        throw new InvalidOperationException(StringTable.Get(1156715890));
      // A stored MaxFrameSize means an earlier exchange succeeded, and IsFlushPending means one
      // failed; both end the stream's single attempt.
      int? maxFrameSize = this.MaxFrameSize;
      if (maxFrameSize.HasValue)
        throw new InvalidOperationException(StringTable.Get(1156715798));
      if (this.IsFlushPending)
        throw new InvalidOperationException(StringTable.Get(1156715835));
      this.IsFaulted = true;
      this.SetState(ExchangeState.Connecting);
    }
  }

  private async ValueTask<PlcResponse> SendRequestAsync<TAdapter>(
    TAdapter adapter,
    ReadOnlyMemory<byte>? firstPayload,
    ReadOnlyMemory<byte>? secondPayload,
    int sequenceNumber,
    int requestLength,
    bool includeSelector,
    CancellationToken ct)
    where TAdapter : struct, IAsyncStreamIO
  {
    int? negotiatedSize = null;
    bool rejected = false;
    try
    {
      // Four bytes ahead of the request are reserved for what FrameCodec.WriteHeader writes. The
      // pool may hand back a larger array, so only the first length bytes are sliced and sent.
      int length = 4 + requestLength;
      byte[] buffer = ArrayPool<byte>.Shared.Rent(length);
      try
      {
        Memory<byte> memory = buffer.AsMemory().Slice(0, length);
        int index = FrameCodec.WriteHeader(memory.Span, requestLength);
        // The first request byte counts the bytes after itself, hence requestLength - 1. The next
        // six fixed bytes, including the big-endian sequence number, complete the 7 counted in
        // ValidateRequest.
        memory.Span[index++] = (byte) (requestLength - 1);
        memory.Span[index++] = (byte) 224;
        BinaryPrimitives.WriteUInt16BigEndian(memory.Span.Slice(index), (ushort) 0);
        index += 2;
        BinaryPrimitives.WriteUInt16BigEndian(memory.Span.Slice(index), (ushort) sequenceNumber);
        index += 2;
        memory.Span[index++] = (byte) 0;
        if (includeSelector)
        {
          // The exponent is the index of the highest set bit of BufferSize, so sizes that are not
          // powers of two round down: 8192 gives 13, and 1000 gives 9, announcing 512.
          byte exponent = 0;
          for (int bit = 15; bit >= 0; --bit)
          {
            if ((this.BufferSize & 1 << bit) != 0)
            {
              exponent = (byte) bit;
              break;
            }
          }
          memory.Span[index++] = (byte) 192;
          memory.Span[index++] = (byte) 1;
          memory.Span[index++] = exponent;
        }
        // Each payload goes out as tag, length byte, then bytes. The checked casts cannot overflow
        // because ValidateRequest capped each length at 248.
        if (firstPayload.HasValue)
        {
          memory.Span[index++] = (byte) 193;
          memory.Span[index++] = checked ((byte) firstPayload.Value.Length);
          firstPayload.Value.CopyTo(memory.Slice(index));
          index += firstPayload.Value.Length;
        }
        if (secondPayload.HasValue)
        {
          memory.Span[index++] = (byte) 194;
          memory.Span[index++] = checked ((byte) secondPayload.Value.Length);
          secondPayload.Value.CopyTo(memory.Slice(index));
          index += secondPayload.Value.Length;
        }
        await this.WriteChunkAsync<TAdapter>(adapter, buffer, memory.Length, ct).ConfigureAwait(false);
      }
      finally
      {
        // Clearing on return keeps payload bytes out of the shared pool. The array is returned
        // before the flush and read, so it is not held across the wait.
        ArrayPool<byte>.Shared.Return(buffer, true);
      }
      await this.FlushAsync<TAdapter>(adapter, ct).ConfigureAwait(false);
      // ReadChunkAsync returns the parsed frame together with a pooled array that the inner
      // finally returns. A null header means the peer closed the stream before replying.
      ValueTuple<FrameHeader?, byte[]> result = await this.ReadChunkAsync<TAdapter>(adapter, ct).ConfigureAwait(false);
      FrameHeader? header = result.Item1;
      byte[] rented = result.Item2;
      try
      {
        if (!header.HasValue)
          throw new ProtocolIOException(ErrorCode.ConnectionClosed, StringTable.Get(1156716501), (Exception) null);
        // This is a refusal reply. The rejected flag makes the finally report Rejected rather than
        // Failed. The message adds the numeric code, with a fixed reason text for codes 1 to 3 and
        // none for others, plus any detail bytes as Base64. The code is passed to the exception.
        if (header.Value.IsType80Marker())
        {
          rejected = true;
          ValueTuple<byte, byte[]> rejection = this.UnpackChunk(header.Value);
          byte errorCode = rejection.Item1;
          byte[] detailedInfo = rejection.Item2;
          string message = string.Empty;
          if (errorCode != (byte) 0)
          {
            string codeText = errorCode.ToString((IFormatProvider) CultureInfo.InvariantCulture);
            string reasonText;
            switch (errorCode)
            {
              case 1:
                reasonText = StringTable.Get(1156716416);
                break;
              case 2:
                reasonText = StringTable.Get(1156716476);
                break;
              case 3:
                reasonText = StringTable.Get(1156716367);
                break;
              default:
                reasonText = string.Empty;
                break;
            }
            message = message + StringTable.Get(1156716390) + codeText + reasonText;
          }
          if (detailedInfo != null)
          {
            if (message.Length > 0)
              message += StringTable.Get(1156716310);
            message = message + StringTable.Get(1156716318) + Convert.ToBase64String(detailedInfo) + StringTable.Get(1156726137);
          }
          throw new ProtocolIOException(StringTable.Get(1156716323) + message, errorCode);
        }
        if (!header.Value.IsTypeD0Marker())
          throw new ProtocolIOException(ErrorCode.ProtocolViolation, StringTable.Get(1156716257), (Exception) null);
        FrameHeader frame = header.Value;
        // Parsing starts at offset 2, skipping the first two payload bytes. Then come the echoed
        // sequence number, which must equal the one sent, the peer's reference, and a byte that
        // must be zero.
        int offset = 2;
        ushort echoedReference = BinaryPrimitives.ReadUInt16BigEndian(frame.HeaderBytes().Span.Slice(offset));
        offset += 2;
        if (echoedReference != sequenceNumber)
          throw new ProtocolIOException(ErrorCode.ProtocolViolation, StringTable.Get(1156716197), (Exception) null);
        int remoteReference = BinaryPrimitives.ReadUInt16BigEndian(frame.HeaderBytes().Span.Slice(offset));
        offset += 2;
        if (frame.HeaderBytes().Span[offset++] != (byte) 0)
          throw new ProtocolIOException(ErrorCode.ProtocolViolation, StringTable.Get(1156716088), (Exception) null);
        // If the reply has no size field, the frame size stays at 65531; with BufferSize below
        // that, the range check after parsing then fails.
        int maxFrameSize = 65531;
        ReadOnlyMemory<byte>? firstField = null;
        ReadOnlyMemory<byte>? secondField = null;
        // ToArray copies the values of fields 193 and 194, so the response does not refer to the
        // frame's payload memory. A repeated tag keeps its last value, and any tag other than the
        // three known ones is a violation.
        FramedStream.ParseFrames(frame.HeaderBytes(), ref offset, (type, value) =>
        {
          if (type == 193)
          {
            firstField = new ReadOnlyMemory<byte>?(value.ToArray());
            return;
          }
          if (type == 194)
          {
            secondField = new ReadOnlyMemory<byte>?(value.ToArray());
            return;
          }
          if (type == 192)
          {
            if (value.Length != 1)
              throw new ProtocolIOException(ErrorCode.ProtocolViolation, StringTable.Get(1156714680), (Exception) null);
            byte exponent = value.Span[0];
            // Capping the exponent below 31 keeps the shift within a positive int; the range check
            // after parsing narrows it further.
            if (exponent >= (byte) 31)
              throw new ProtocolIOException(ErrorCode.ProtocolViolation, StringTable.Get(1156714608), (Exception) null);
            maxFrameSize = 1 << exponent;
            return;
          }
          throw new ProtocolIOException(ErrorCode.ProtocolViolation, StringTable.Get(1156714518), (Exception) null);
        });
        // The size must be at least 4 and at most both BufferSize and 65531. With BufferSize 8192,
        // exponent 13 passes, while 14 (16384) and 1 (giving 2) fail.
        if (maxFrameSize < 4 || maxFrameSize > this.BufferSize || maxFrameSize > 65531)
          throw new ProtocolIOException(ErrorCode.ProtocolViolation, StringTable.Get(1156714608), (Exception) null);
        PlcResponse response = new PlcResponse(remoteReference, firstField, secondField);
        // negotiatedSize is set only after every check, so the finally treats any exception above
        // as failure.
        negotiatedSize = new int?(maxFrameSize);
        return response;
      }
      finally
      {
        if (rented != null)
          ArrayPool<byte>.Shared.Return(rented, true);
      }
    }
    catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex) && false)
    {
      throw;
    }
    finally
    {
      // Runs on every outcome, including cancellation. It releases the in-progress flag, then
      // either stores the negotiated size or sets IsFlushPending, and publishes Connected,
      // Rejected or Failed.
      bool succeeded = negotiatedSize.HasValue;
      lock (this.SyncRoot)
      {
        this.IsFaulted = false;
        if (succeeded)
          this.MaxFrameSize = negotiatedSize;
        else
          this.IsFlushPending = true;
        this.SetState(succeeded ? ExchangeState.Connected : (rejected ? ExchangeState.Rejected : ExchangeState.Failed));
      }
    }
  }
}
