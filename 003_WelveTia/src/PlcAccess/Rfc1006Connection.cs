/*
 * Accepts one incoming connection: a read receives and checks the peer's CR TPDU, stores its
 * source reference, proposed size and selectors in connectionRequest, and a later write sends the matching CC
 * TPDU and fixes the negotiated TPDU size. The order read-then-write is enforced under syncRoot
 * through the shared fields isConnecting, connectionRequest, tpduSize, handshakeFailed and isWriting, and each step is
 * allowed once. The synchronous and asynchronous members share PerformReadAsync and
 * PerformWriteAsync and differ only in the adapter struct they pass and in waiting through
 * ResponseConverter.GetResult. A failed read closes the connection and blocks further reads.
 *
 * Rfc1006Connection2 is the other side: it opens an ISO transport connection over a stream. It
 * builds and sends a connection request that carries optional calling and called addresses and a
 * proposed maximum data unit size. It then reads the reply and either accepts the confirm or turns
 * a disconnect into an exception. Connect and ReceiveFrameAsync both read the options and run
 * BeginConnect under the shared lock, which refuses a second attempt, a completed connection or a
 * prior failure. Both then run ConnectCoreAsync, whose final block stores the negotiated size or
 * sets handshakeFailed. BoundedValue, the source reference the CC answer sends, is a small mutable
 * counter that starts at 1 and accepts only 0 through 65535 through its setter.
 */
namespace PlcAccess
{
    using System;
    using System.Buffers;
    using System.Buffers.Binary;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;
    using Lorvirix.Link.IsoOnTcp;

    /// <summary>
    /// RFC 1006 connection that receives a CR TPDU and answers with a CC TPDU.
    /// </summary>
    internal sealed class Rfc1006Connection : Rfc1006Transport
    {
        /// <summary>
        /// This field holds the values of a received CR TPDU.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private (int SourceReference, int MaxTpduSize, ReadOnlyMemory<byte>? CalledTSelector, ReadOnlyMemory<byte>? CallingTSelector)? connectionRequest;

        /// <summary>
        /// Initializes a new instance of the <see cref="Rfc1006Connection" /> class.
        /// </summary>
        /// <param name="stream">Underlying <see cref="Stream" /> for TPDUs to be written.</param>
        /// <param name="minTpduSize">Local transfer unit size.</param>
        /// <param name="crOptEnabled">Flag passed to the base transport.</param>
        public Rfc1006Connection(Stream stream, int minTpduSize = 8192, bool crOptEnabled = false)
            : base(stream, minTpduSize, crOptEnabled)
        {
        }

        #region Protocol Data Unit

        /// <summary>
        /// Validates the values for a CC TPDU and computes its measurements.
        /// </summary>
        /// <param name="localTpduSize">Indicates the local TPDU size.</param>
        /// <param name="maxTpduSize">Indicates the max-TPDU size.</param>
        /// <param name="callingTSelector">Indicates the calling TSAP Selector.</param>
        /// <param name="calledTSelector">Indicates the called TSAP Selector.</param>
        /// <param name="sourceReference">Indicates the source reference.</param>
        /// <param name="encodingLength">The length of the encoded TPDU.</param>
        /// <param name="tpduLength">The negotiated TPDU size.</param>
        /// <param name="isProposeMaxTpduSizeOpt">Whether the TPDU size option is to be written.</param>
        /// <exception cref="ArgumentException"><paramref name="calledTSelector" /> or <paramref name="callingTSelector" /> is too long.</exception>
        /// <exception cref="ArgumentOutOfRangeException"><paramref name="sourceReference" /> is out of allowed range.</exception>
        internal static void ValidateRequest(int localTpduSize, int maxTpduSize, ReadOnlyMemory<byte>? callingTSelector, ReadOnlyMemory<byte>? calledTSelector, int sourceReference, out int encodingLength, out int tpduLength, out bool isProposeMaxTpduSizeOpt)
        {
            // Both sizes go through BlockSizeValidator first, ahead of the selector and source
            // reference checks.
            BlockSizeValidator.ValidateBlockSize(localTpduSize, StringResources.GetString(-1445228979));
            BlockSizeValidator.ValidateBlockSize(maxTpduSize, StringResources.GetString(-1445228961));

            // Each selector alone is capped at 248 bytes; an absent selector passes because
            // comparing a null length is false. The cap alone does not make the whole TPDU fit,
            // which the check after CreateTpduLength covers.
            if ((callingTSelector?.Length > 0xF8) || (calledTSelector?.Length > 0xF8))
            {
                throw new ArgumentException(StringResources.GetString(-1445231856));
            }

            // The reference is later written as an unsigned 16-bit big-endian field, so only 0 to
            // 65535 are accepted, which keeps the ushort cast in PerformWriteAsync lossless.
            if ((sourceReference < 0) || (sourceReference > 0xFFFF))
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445228921));
            }

            encodingLength = CreateTpduLength(localTpduSize, maxTpduSize, callingTSelector, calledTSelector, out tpduLength, out isProposeMaxTpduSizeOpt);

            // The TPDU length must fit one byte; for example two 248-byte selectors give 7 + 250 +
            // 250 = 507 and are rejected here although each passed the per-selector cap.
            if (encodingLength > 255)
            {
                throw new ArgumentException(StringResources.GetString(-1445228920));
            }
        }

        /// <summary>
        /// Computes the length of a CC TPDU.
        /// </summary>
        /// <param name="localTpduSize">Indicates the local TPDU size.</param>
        /// <param name="maxTpduSize">Indicates the max-TPDU size.</param>
        /// <param name="callingTSelector">Indicates the calling TSAP Selector.</param>
        /// <param name="calledTSelector">Indicates the called TSAP Selector.</param>
        /// <param name="tpduLength">The negotiated TPDU size.</param>
        /// <param name="isProposeMaxTpduSizeOpt">Whether the TPDU size option is to be written.</param>
        /// <returns>The CC tpdu length.</returns>
        private static int CreateTpduLength(int localTpduSize, int maxTpduSize, ReadOnlyMemory<byte>? callingTSelector, ReadOnlyMemory<byte>? calledTSelector, out int tpduLength, out bool isProposeMaxTpduSizeOpt)
        {
            // Seven bytes are the fixed part PerformWriteAsync writes after the frame header:
            // length indicator, 0xD0 code, two 2-byte references and a zero byte; each parameter
            // then adds a code byte, a length byte and its value.
            var encodingLength = 7;

            if (callingTSelector != null)
            {
                encodingLength += 2 + callingTSelector.Value.Length;
            }

            if (calledTSelector != null)
            {
                encodingLength += 2 + calledTSelector.Value.Length;
            }

            // The negotiated size is the smaller of the two; a local size of 8192 and a peer size
            // of 1024 give 1024.
            tpduLength = Math.Min(localTpduSize, maxTpduSize);
            isProposeMaxTpduSizeOpt = false;

            // Only a negotiated size of 65531, the value PerformReadAsync uses when the CR had no
            // size option, leaves out the three-byte size parameter. Example: no selectors and
            // size 1024 give 7 + 3 = 10, while size 65531 stays at 7.
            if (tpduLength != 65531)
            {
                encodingLength += 3;

                // "ProposeMaximumTpduSizeOption" will be used.
                isProposeMaxTpduSizeOpt = true;
            }

            return encodingLength;
        }

        /// <summary>
        /// Reads a CR tpdu based on ISO 8073 in asynchronous manner.
        /// </summary>
        /// <param name="cancellationToken"><see cref="CancellationToken" /> to cancel the asynchronous operation.</param>
        /// <returns>A <see cref="ValueTask{TResult}" /> that represents the asynchronous operation, wrapping the received request.</returns>
        /// <exception cref="Rfc1006Exception">The connection was closed unexpectedly or the TPDU is invalid.</exception>
        public new ValueTask<ClientMessage> ReadFrameAsync(CancellationToken cancellationToken)
        {
            // The state check and marking the read as running happen under the lock before any
            // byte is received, so a concurrent or repeated read is refused instead of consuming
            // the stream.
            this.EnsureNoRead();

            return this.PerformReadAsync(default(AsyncStreamExtensions), cancellationToken);
        }

        /// <summary>
        /// Reads a CR tpdu based on ISO 8073 in synchronous manner.
        /// </summary>
        /// <returns>The received request.</returns>
        /// <exception cref="Rfc1006Exception">The connection was closed unexpectedly or the TPDU is invalid.</exception>
        public new ClientMessage Enabled()
        {
            this.EnsureNoRead();

            // Same body as ReadFrameAsync, but with the ResponseConverter adapter and no
            // cancellation token.
            return ResponseConverter.GetResult(this.PerformReadAsync(default(ResponseConverter), CancellationToken.None));
        }

        /// <summary>
        /// Writes a CC tpdu based on ISO 8073 in asynchronous manner.
        /// </summary>
        /// <param name="sourceReference">The source reference; 1 if <c>null</c>.</param>
        /// <param name="cancellationToken"><see cref="CancellationToken" /> to cancel the asynchronous operation.</param>
        /// <returns>A <see cref="ValueTask" /> that represents the asynchronous operation.</returns>
        /// <exception cref="InvalidOperationException">The connection is not in a state to send the CC TPDU.</exception>
        public ValueTask ReceiveFrameAsync(BoundedValue sourceReference, CancellationToken cancellationToken)
        {
            Guard.Ignore(this);

            // A null argument falls back to source reference 1; the value is range-checked only
            // later, in ValidateRequest called from EnsureNoWrite.
            var sourceReferenceValue = sourceReference?.GetValue() ?? 1;

            // All checks, validation and the change to Connected happen under the lock before any
            // byte is written; if validation throws, tpduSize and the state are left unchanged.
            this.EnsureNoWrite(sourceReferenceValue, out var _callingTSelector, out var _calledTSelector, out var destinationReference, out var _encLength, out var _isProposeMaxTpduSizeOpt);

            // The destination reference passed here is the source reference the peer sent in its
            // CR.
            return this.PerformWriteAsync(
                        default(AsyncStreamExtensions),
                        _callingTSelector,
                        _calledTSelector,
                        destinationReference,
                        sourceReferenceValue,
                        _encLength,
                        _isProposeMaxTpduSizeOpt,
                        cancellationToken);
        }

        /// <summary>
        /// Writes a CC tpdu based on ISO 8073 in synchronous manner.
        /// </summary>
        /// <param name="sourceReference">The source reference; 1 if <c>null</c>.</param>
        /// <exception cref="InvalidOperationException">The connection is not in a state to send the CC TPDU.</exception>
        public void Send(BoundedValue sourceReference)
        {
            Guard.Ignore(this);

            var sourceReferenceValue = sourceReference?.GetValue() ?? 1;

            this.EnsureNoWrite(sourceReferenceValue, out var _callingTSelector, out var _calledTSelector, out var destinationReference, out var _encLength, out var _isProposeMaxTpduSizeOpt);

            ResponseConverter.GetResult(this.PerformWriteAsync(
                        default(ResponseConverter),
                        _callingTSelector,
                        _calledTSelector,
                        destinationReference,
                        sourceReferenceValue,
                        _encLength,
                        _isProposeMaxTpduSizeOpt,
                        CancellationToken.None));
        }

        /// <summary>
        /// Ensures that the CR TPDU may be read and marks the read as started.
        /// </summary>
        private void EnsureNoRead()
        {
            // Every check and flag change here shares syncRoot with EnsureNoWrite and the finally
            // blocks of the perform methods, so checking and setting the flags is atomic.
            lock (this.syncRoot)
            {
                this.ThrowIfDisposed();

                // isConnecting is true only while a read runs (set below, cleared in
                // PerformReadAsync's finally), so this refuses a concurrent read.
                if (this.isConnecting)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445231739));
                }

                // tpduSize is set once a CC write has been prepared, so reading after the
                // confirmation is refused.
                if (this.tpduSize.HasValue)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445231711));
                }

                // A stored CR means a read already succeeded; a connection accepts only one CR.
                if (this.connectionRequest.HasValue)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445228860));
                }

                // handshakeFailed is set by a failed read, so after a missing or malformed CR the
                // connection cannot be read again.
                if (this.handshakeFailed)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445228809));
                }

                this.isConnecting = true;

                this.TransitionState(ConnectionState2.Connecting);
            }
        }

        /// <summary>
        /// Ensures that the CC TPDU may be written and provides its values.
        /// </summary>
        /// <param name="sourceReference">Source reference.</param>
        /// <param name="callingTSelector">Calling T-Selector.</param>
        /// <param name="calledTSelector">Called T-Selector.</param>
        /// <param name="destinationReference">Destination reference.</param>
        /// <param name="encodingLength">Length of the encoded TPDU.</param>
        /// <param name="isProposeMaxTpduSizeOpt">Whether the TPDU size option is to be written.</param>
        private void EnsureNoWrite(int sourceReference, out ReadOnlyMemory<byte>? callingTSelector, out ReadOnlyMemory<byte>? calledTSelector, out int destinationReference, out int encodingLength, out bool isProposeMaxTpduSizeOpt)
        {
            lock (this.syncRoot)
            {
                this.ThrowIfDisposed();

                // Writing is refused while the CR is still being read.
                if (this.isConnecting)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445228746));
                }

                if (this.tpduSize.HasValue)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445231711));
                }

                // Without a stored CR there is nothing to confirm, so writing before a successful
                // read throws.
                if (!this.connectionRequest.HasValue)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445228720));
                }

                callingTSelector = this.connectionRequest.Value.CallingTSelector;
                calledTSelector = this.connectionRequest.Value.CalledTSelector;

                // bufferSize is the local size; selector limits and the 255-byte total were
                // already checked with the same values during the read, but the block sizes and
                // the source reference are checked only here.
                ValidateRequest(this.bufferSize, this.connectionRequest.Value.MaxTpduSize, callingTSelector, calledTSelector, sourceReference, out encodingLength, out var tpduLength, out isProposeMaxTpduSizeOpt);

                destinationReference = this.connectionRequest.Value.SourceReference;
                // The negotiated size is stored before the CC is actually sent; it blocks later
                // reads and writes and is the value PerformWriteAsync encodes as the size
                // exponent.
                this.tpduSize = tpduLength;

                this.TransitionState(ConnectionState2.Connected);
                // isWriting stays true until the finally block of PerformWriteAsync clears it.
                this.isWriting = true;
            }
        }

        /// <summary>
        /// Receives and decodes a CR TPDU.
        /// </summary>
        /// <param name="adapter">The adapter used to receive the data.</param>
        /// <param name="cancellationToken"><see cref="CancellationToken" /> to cancel the asynchronous operation.</param>
        /// <returns>A <see cref="ValueTask{TResult}" /> that represents the asynchronous operation.</returns>
        /// <exception cref="Rfc1006Exception">The connection was closed unexpectedly or the TPDU is invalid.</exception>
        private async ValueTask<ClientMessage> PerformReadAsync<TAdapter>(TAdapter adapter, CancellationToken cancellationToken)
            where TAdapter : struct, IExchangeAdapter
        {
            // Tells the outer finally whether the read must close the connection.
            var succeeded = false;

            try
            {
                var (header, tpdubuffer) = await base.ReceiveFrameAsync(adapter, cancellationToken).ConfigureAwait(false);

                try
                {
                    // No header means the stream ended before a complete TPDU arrived.
                    if (!header.HasValue)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ConnectionClosedPrematurely, StringResources.GetString(-1445229246), null);
                    }

                    if (!header.Value.IsConnectionRequest())
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445229167), null);
                    }

                    var tpdu = header.Value;
                    var offset = 4;

                    // The two bytes at offset 4 are read big-endian as the peer's source
                    // reference, so the value is always 0 to 65535 and fits the CC's destination
                    // field later.
                    int sourceReference = BinaryPrimitives.ReadUInt16BigEndian(tpdu.GetData().Span.Slice(offset));
                    offset += 2;

                    // The byte at offset 6 must be zero; any other value rejects the CR.
                    if (tpdu.GetData().Span[offset++] != 0)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445231921), null);
                    }

                    // 65531 stands when no 0xC0 parameter is present; it is also the size for
                    // which CreateTpduLength omits the size parameter.
                    var maxTpduSize = 65531;
                    var calledTSelector = default(ReadOnlyMemory<byte>?);
                    var callingTSelector = default(ReadOnlyMemory<byte>?);

                    // The lambda receives each parameter's code and value; codes other than 0xC0,
                    // 0xC1 and 0xC2 fall through the switch and are ignored, and a repeated code
                    // overwrites the earlier value.
                    ReadParameters(tpdu.GetData(), ref offset, (type, data) =>
                    {
                        switch (type)
                        {
                            case 0xC1:
                                // ToArray copies the bytes, which is required because the receive
                                // buffer is cleared and returned to the pool in the finally below
                                // while the selectors live on in connectionRequest and the returned message.
                                calledTSelector = data.ToArray();
                                break;
                            case 0xC2:
                                callingTSelector = data.ToArray();
                                break;
                            case 0xC0:
                                // The size parameter must carry exactly one byte.
                                if (data.Length != 1)
                                {
                                    throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445232561), null);
                                }

                                var tmpTpsi = data.Span[0];
                                // Exponents up to 30 keep 1 << value a positive int; for example
                                // 10 gives 1024.
                                if (tmpTpsi >= 31)
                                {
                                    throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445232505), null);
                                }

                                maxTpduSize = 1 << tmpTpsi;
                                break;
                        }
                    });

                    // This range check also covers the default; exponent 16 gives 65536 and
                    // exponent 1 gives 2, both rejected, while exponent 7 gives 128 and passes.
                    if (maxTpduSize < 4 || maxTpduSize > 65531)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445232505), null);
                    }

                    // The CC answer is sized with the same bufferSize the write will use, so a CR
                    // whose confirmation could not fit in 255 bytes is rejected already at read
                    // time.
                    if (CreateTpduLength(this.bufferSize, maxTpduSize, callingTSelector, calledTSelector, out _, out _) > 255)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445229081), null);
                    }

                    // The tuple order SourceReference, MaxTpduSize, CalledTSelector,
                    // CallingTSelector matches the field's declaration.
                    this.connectionRequest = (sourceReference, maxTpduSize, calledTSelector, callingTSelector);
                    succeeded = true;

                    return new ClientMessage(sourceReference, maxTpduSize, calledTSelector, callingTSelector);
                }
                finally
                {
                    // The receive buffer may be null; when present it is cleared as it goes back
                    // to the shared pool.
                    if (tpdubuffer != null)
                    {
                        ArrayPool<byte>.Shared.Return(tpdubuffer, true);
                    }
                }
            }
            catch (Exception exception) when (ExceptionExtensions.FailFastOnOutOfMemory(exception) && false)
            {
                throw;
            }
            finally
            {
                // Runs on success, failure and cancellation: the read flag is always cleared, and
                // any failure sets handshakeFailed and the Closed state so every later read throws.
                lock (this.syncRoot)
                {
                    this.isConnecting = false;

                    if (!succeeded)
                    {
                        this.handshakeFailed = true;
                        this.TransitionState(ConnectionState2.Closed);
                    }
                }
            }
        }

        /// <summary>
        /// Encodes and sends a CC TPDU.
        /// </summary>
        /// <param name="adapter">The adapter used to send the data.</param>
        /// <param name="callingTSelector">Indicates the calling TSAP Selector.</param>
        /// <param name="calledTSelector">Indicates the called TSAP Selector.</param>
        /// <param name="destinationReference">Indicates the destination reference.</param>
        /// <param name="sourceReference">Indicates the source reference.</param>
        /// <param name="encLength">Indicates the length of the encoded TPDU.</param>
        /// <param name="isProposeMaxTpduSizeOpt">Whether the TPDU size option is to be written.</param>
        /// <param name="cancellationToken"><see cref="CancellationToken" /> to cancel the asynchronous operation.</param>
        /// <returns>A <see cref="ValueTask" /> that represents the asynchronous encode operation.</returns>
        private async ValueTask PerformWriteAsync<TAdapter>(TAdapter adapter, ReadOnlyMemory<byte>? callingTSelector, ReadOnlyMemory<byte>? calledTSelector, int destinationReference, int sourceReference, int encLength, bool isProposeMaxTpduSizeOpt, CancellationToken cancellationToken)
            where TAdapter : struct, IExchangeAdapter
        {
            try
            {
                // Four bytes precede the TPDU for FrameHeader.WriteHeader; encLength 10 gives a
                // 14-byte frame. The rented array may be larger, so only the first length bytes
                // are used and sent.
                var length = 4 + encLength;
                var storage = ArrayPool<byte>.Shared.Rent(length);

                try
                {
                    var data = storage.AsMemory(0, length);

                    // The length indicator excludes itself, so encLength 10 is written as 9.
                    var offset = FrameHeader.WriteHeader(data.Span, encLength);
                    data.Span[offset++] = (byte)(encLength - 1);
                    data.Span[offset++] = 0xD0;
                    // Both casts are lossless: the destination came from a 16-bit read and the
                    // source reference was range-checked in ValidateRequest.
                    BinaryPrimitives.WriteUInt16BigEndian(data.Span.Slice(offset), (ushort)destinationReference);
                    offset += 2;
                    BinaryPrimitives.WriteUInt16BigEndian(data.Span.Slice(offset), (ushort)sourceReference);
                    offset += 2;
                    // This zero byte completes the seven fixed bytes counted in CreateTpduLength.
                    data.Span[offset++] = 0;

                    if (isProposeMaxTpduSizeOpt)
                    {
                        // Determine the highest supported transfer TPDU Size.
                        byte transferTpduSize = 0;
                        // The highest set bit among bits 15 to 0 of tpduSize becomes the exponent:
                        // 1024 gives 10 and 8192 gives 13, while a non-power such as 1000 rounds
                        // down to 9, that is 512.
                        for (var i = 15; i >= 0; --i)
                        {
                            if ((this.tpduSize & (1 << i)) != 0)
                            {
                                transferTpduSize = (byte)i;
                                break;
                            }
                        }

                        data.Span[offset++] = 0xC0;
                        data.Span[offset++] = 1;
                        data.Span[offset++] = transferTpduSize;
                    }

                    // Called T-Selector
                    if (calledTSelector.HasValue)
                    {
                        data.Span[offset++] = 0xC1;
                        // The checked cast cannot overflow because selectors were capped at 248
                        // bytes; the selectors are always written in this order, whatever their
                        // order in the CR.
                        data.Span[offset++] = checked((byte)calledTSelector.Value.Length);
                        calledTSelector.Value.CopyTo(data.Slice(offset));
                        offset += calledTSelector.Value.Length;
                    }

                    // Calling T-Selector
                    if (callingTSelector.HasValue)
                    {
                        data.Span[offset++] = 0xC2;
                        data.Span[offset++] = checked((byte)callingTSelector.Value.Length);
                        callingTSelector.Value.CopyTo(data.Slice(offset));
                        offset += callingTSelector.Value.Length;
                    }

                    // data.Length is passed rather than the array length, because the rented array
                    // may be longer than the frame.
                    await this.SendBufferAsync(adapter, storage, data.Length, cancellationToken).ConfigureAwait(false);
                }
                finally
                {
                    // The buffer is cleared and returned even when the send throws.
                    ArrayPool<byte>.Shared.Return(storage, true);
                }

                // If the base's Enabled reports true, PumpAsync is awaited with the same adapter
                // and token, so this write completes only after it.
                if (base.Enabled)
                {
                    await this.PumpAsync(adapter, cancellationToken).ConfigureAwait(false);
                }
            }
            catch (Exception exception) when (ExceptionExtensions.FailFastOnOutOfMemory(exception) && false)
            {
                throw;
            }
            finally
            {
                // isWriting is cleared even on failure, while tpduSize and the Connected state set
                // in EnsureNoWrite remain.
                lock (this.syncRoot)
                {
                    this.isWriting = false;
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Adds the client connect handshake to Rfc1006Transport. It uses the inherited syncRoot lock
    /// and the isConnecting, handshakeFailed and tpduSize fields as the connection's state, and only one
    /// handshake may run per instance.
    /// </summary>
    internal sealed class Rfc1006Connection2 : Rfc1006Transport
    {
        public Rfc1006Connection2(Stream stream, int bufferSize = 8192, bool leaveOpen = false) : base(stream, bufferSize, leaveOpen)
        {
        }

        /// <summary>
        /// Checks the inputs and works out the connection request's length, counted from its length
        /// byte onward and leaving out the 4-byte header. For example, a 2-byte calling address, a
        /// 2-byte called address and bufferSize 1024 give 7 + 4 + 4 + 3 = 18.
        /// </summary>
        internal static void ValidateAndMeasure(int bufferSize, ReadOnlyMemory<byte>? callingTsap, ReadOnlyMemory<byte>? calledTsap, int localReference, out int frameLength, out bool includeTpduSize)
        {
            BlockSizeValidator.ValidateBlockSize(bufferSize, StringResources.GetString(-1445231869));
            // Each address is written with a one-byte length, and each is capped at 248 bytes; a
            // null address counts as length 0 and passes.
            if ((callingTsap?.Length ?? 0) > 248 || (calledTsap?.Length ?? 0) > 248)
            {
                throw new ArgumentException(StringResources.GetString(-1445231856));
            }

            // The reference is sent as an unsigned 16-bit big-endian field, so only 0 to 65535
            // fits.
            if (localReference < 0 || localReference > 65535)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445231824));
            }

            // The fixed part is the length byte, the type code, two 2-byte references and the
            // class byte: 1 + 1 + 2 + 2 + 1 = 7.
            frameLength = 7;
            if (callingTsap.HasValue)
            {
                // Each address parameter costs a code byte and a length byte on top of its data.
                frameLength += 2 + callingTsap.Value.Length;
            }

            if (calledTsap.HasValue)
            {
                frameLength += 2 + calledTsap.Value.Length;
            }

            includeTpduSize = false;
            // When bufferSize is 65531 the size parameter is left out, since 65531 is also what
            // ConnectCoreAsync assumes when the reply names no size. Any other size adds the
            // 3-byte size parameter.
            if (bufferSize != 65531)
            {
                frameLength += 3;
                includeTpduSize = true;
            }

            // Requests longer than 128 bytes are refused, so two 248-byte addresses fail here even
            // though each passed the earlier check.
            if (frameLength > 128)
            {
                throw new ArgumentException(StringResources.GetString(-1445231803));
            }
        }

        /// <summary>
        /// Runs the same handshake as Connect asynchronously and with cancellation, despite its
        /// name, and returns the remote reference and the addresses that the reply sent back.
        /// </summary>
        public ValueTask<ByteBuffers> ReceiveFrameAsync(PacketBuffers options, CancellationToken cancellationToken)
        {
            Guard.Ignore(this);
            ReadOnlyMemory<byte>? callingTsap = options?.GetRequestBuffer();
            ReadOnlyMemory<byte>? calledTsap = options?.GetResponseBuffer();
            // A null options object means no addresses and local reference 1.
            int localReference = options?.GetSessionId() ?? 1;
            // Validation and the state change happen synchronously before any I/O, so argument and
            // state errors are thrown by this call rather than stored in the returned task.
            BeginConnect(callingTsap, calledTsap, localReference, out int frameLength, out bool includeTpduSize);
            return ConnectCoreAsync<AsyncStreamExtensions>(default(AsyncStreamExtensions), callingTsap, calledTsap, localReference, frameLength, includeTpduSize, cancellationToken);
        }

        public ByteBuffers Connect(PacketBuffers options)
        {
            Guard.Ignore(this);
            ReadOnlyMemory<byte>? callingTsap = options?.GetRequestBuffer();
            ReadOnlyMemory<byte>? calledTsap = options?.GetResponseBuffer();
            int localReference = options?.GetSessionId() ?? 1;
            BeginConnect(callingTsap, calledTsap, localReference, out int frameLength, out bool includeTpduSize);
            // Runs the shared core with the ResponseConverter adapter and no cancellation token,
            // and hands the resulting ValueTask to ResponseConverter.TakeResult to obtain the ByteBuffers
            // value.
            return ResponseConverter.TakeResult<ByteBuffers>(ConnectCoreAsync<ResponseConverter>(default(ResponseConverter), callingTsap, calledTsap, localReference, frameLength, includeTpduSize, CancellationToken.None));
        }

        /// <summary>
        /// Validates the arguments outside the lock, then under syncRoot claims the connection for
        /// one handshake. Once it returns, ConnectCoreAsync must run, because only its final block
        /// clears isConnecting and sets the end state.
        /// </summary>
        private void BeginConnect(ReadOnlyMemory<byte>? callingTsap, ReadOnlyMemory<byte>? calledTsap, int localReference, out int frameLength, out bool includeTpduSize)
        {
            Rfc1006Connection2.ValidateAndMeasure(bufferSize, callingTsap, calledTsap, localReference, out frameLength, out includeTpduSize);
            // Checks and update share one lock so that two callers cannot both pass the checks and
            // start concurrent handshakes.
            lock (syncRoot)
            {
                ThrowIfDisposed();
                if (isConnecting)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445231739));
                }

                // A stored tpduSize means an earlier handshake succeeded, so connecting again is
                // refused.
                if (tpduSize.HasValue)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445231711));
                }

                // handshakeFailed is set by a failed or rejected handshake, and after that this
                // instance refuses any further connect.
                if (handshakeFailed)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445231678));
                }

                // isConnecting marks a handshake in progress here; the earlier check rejects a
                // concurrent caller until the final block of ConnectCoreAsync resets it.
                isConnecting = true;
                TransitionState(ConnectionState2.Connecting);
            }
        }

        /// <summary>
        /// Sends the connection request, reads one reply frame and validates it. Success is
        /// recorded only by giving negotiatedTpduSize a value; rejected tells the final block
        /// whether the failure was a disconnect from the peer or some other error.
        /// </summary>
        private async ValueTask<ByteBuffers> ConnectCoreAsync<TAdapter>(TAdapter adapter, ReadOnlyMemory<byte>? callingTsap, ReadOnlyMemory<byte>? calledTsap, int localReference, int frameLength, bool includeTpduSize, CancellationToken cancellationToken) where TAdapter : struct, IExchangeAdapter
        {
            int? negotiatedTpduSize = null;
            bool rejected = false;
            try
            {
                // The 4-byte frame header comes before the frameLength bytes measured by
                // ValidateAndMeasure.
                int bufferLength = 4 + frameLength;
                byte[] buffer = ArrayPool<byte>.Shared.Rent(bufferLength);
                try
                {
                    Memory<byte> frame = buffer.AsMemory().Slice(0, bufferLength);
                    // WriteHeader is passed frameLength, and the returned offset is where the
                    // request body starts.
                    int offset = FrameHeader.WriteHeader(frame.Span, frameLength);
                    // The length byte counts the bytes after itself, hence frameLength minus one.
                    frame.Span[offset++] = (byte)(frameLength - 1);
                    // 224 is 0xE0, the connection request type code.
                    frame.Span[offset++] = 224;
                    // The destination reference is 0 because the peer has not yet chosen its own
                    // reference.
                    BinaryPrimitives.WriteUInt16BigEndian(frame.Span.Slice(offset), 0);
                    offset += 2;
                    BinaryPrimitives.WriteUInt16BigEndian(frame.Span.Slice(offset), (ushort)localReference);
                    offset += 2;
                    // Class byte 0; the confirm must carry the same value or the reply check below
                    // fails.
                    frame.Span[offset++] = 0;
                    if (includeTpduSize)
                    {
                        // The proposed size is sent as a power-of-two exponent taken from the
                        // highest set bit of bufferSize, rounding down. For example, 8192 gives
                        // 13, and 1000 gives 9, which means 512. A bufferSize with no bits in the
                        // low 16 leaves the exponent at 0.
                        byte sizeExponent = 0;
                        for (int bit = 15; bit >= 0; bit--)
                        {
                            if ((bufferSize & 1 << bit) != 0)
                            {
                                sizeExponent = (byte)bit;
                                break;
                            }
                        }

                        // Parameter 0xC0 with length 1 carries the size exponent, and 0xC1 and
                        // 0xC2 below carry the calling and called addresses. ApplyParameter reads
                        // the reply using the same codes.
                        frame.Span[offset++] = 192;
                        frame.Span[offset++] = 1;
                        frame.Span[offset++] = sizeExponent;
                    }

                    if (callingTsap.HasValue)
                    {
                        frame.Span[offset++] = 193;
                        // The checked cast cannot overflow, because ValidateAndMeasure already
                        // capped the length at 248.
                        frame.Span[offset++] = checked((byte)callingTsap.Value.Length);
                        callingTsap.Value.CopyTo(frame.Slice(offset));
                        offset += callingTsap.Value.Length;
                    }

                    if (calledTsap.HasValue)
                    {
                        frame.Span[offset++] = 194;
                        frame.Span[offset++] = checked((byte)calledTsap.Value.Length);
                        calledTsap.Value.CopyTo(frame.Slice(offset));
                        offset += calledTsap.Value.Length;
                    }

                    // Only frame.Length bytes are sent, because the rented array may be larger
                    // than requested.
                    await SendBufferAsync(adapter, buffer, frame.Length, cancellationToken).ConfigureAwait(false);
                }
                finally
                {
                    // The rented buffer goes back to the pool and is cleared even if the send
                    // throws, so address bytes do not linger in the shared pool.
                    ArrayPool<byte>.Shared.Return(buffer, true);
                }

                await PumpAsync(adapter, cancellationToken).ConfigureAwait(false);
                (IsoTpduHeader? header, byte[] payload) = await ReceiveFrameAsync(adapter, cancellationToken).ConfigureAwait(false);
                try
                {
                    var parameters = new ConnectParameters<TAdapter>();
                    if (!header.HasValue)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ConnectionClosedPrematurely, StringResources.GetString(-1445232416), null);
                    }

                    // A disconnect in reply to the request is a refusal by the peer. It is flagged
                    // as rejected, so the final state becomes Rejected rather than Failed.
                    if (header.Value.IsDisconnectRequest())
                    {
                        rejected = true;
                        (byte reason, byte[] data) = ParseTpdu(header.Value);
                        string details = string.Empty;
                        if (reason != 0)
                        {
                            string reasonText;
                            // Reason codes 1 to 3 get their own text. Any other nonzero code is
                            // reported by number only, and code 0 adds no reason part at all.
                            switch (reason)
                            {
                                case 1:
                                    reasonText = StringResources.GetString(-1445232329);
                                    break;
                                case 2:
                                    reasonText = StringResources.GetString(-1445232309);
                                    break;
                                case 3:
                                    reasonText = StringResources.GetString(-1445232258);
                                    break;
                                default:
                                    reasonText = string.Empty;
                                    break;
                            }

                            details = details + StringResources.GetString(-1445232239) + reason.ToString(CultureInfo.InvariantCulture) + reasonText;
                        }

                        // Any disconnect user data is appended as Base64, so arbitrary bytes fit
                        // into the exception message.
                        if (data != null)
                        {
                            if (details.Length > 0)
                            {
                                details += StringResources.GetString(-1445232223);
                            }

                            details = details + StringResources.GetString(-1445232215) + Convert.ToBase64String(data) + StringResources.GetString(-1445222343);
                        }

                        // The reason byte is passed to the exception, so callers can branch on it
                        // without parsing the message.
                        throw new Rfc1006Exception(StringResources.GetString(-1445232182) + details, reason);
                    }

                    // Any reply other than a disconnect or a confirm breaks the protocol.
                    if (!header.Value.IsConnectionConfirm())
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445232108), null);
                    }

                    IsoTpduHeader confirm = header.Value;
                    // Offset 2 skips the length byte and the type code in the confirm's data,
                    // landing on the destination reference.
                    int position = 2;
                    ushort destinationReference = BinaryPrimitives.ReadUInt16BigEndian(confirm.GetData().Span.Slice(position));
                    position += 2;
                    // The peer must echo the reference this side sent; a mismatch means the reply
                    // belongs to a different request.
                    if (destinationReference != localReference)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445232048), null);
                    }

                    // The peer's own reference is returned to the caller inside ByteBuffers.
                    int sourceReference = BinaryPrimitives.ReadUInt16BigEndian(confirm.GetData().Span.Slice(position));
                    position += 2;
                    // The class must be 0, matching the class byte that the request sent.
                    if (confirm.GetData().Span[position++] != 0)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445231921), null);
                    }

                    // These defaults apply when the confirm leaves a parameter out: no size means
                    // 65531, and missing addresses stay null.
                    parameters.MaxTpduSize = 65531;
                    parameters.CallingTsap = null;
                    parameters.CalledTsap = null;
                    // ReadParameters walks the remaining bytes from position and calls
                    // ApplyParameter once for each parameter found.
                    ReadParameters(confirm.GetData(), ref position, parameters.ApplyParameter);
                    // The agreed size may not exceed what this side offered. For example, with
                    // bufferSize 8192, an exponent of 14 (16384) is refused, and an exponent of 10
                    // (1024) is accepted.
                    if (parameters.MaxTpduSize < 4 || parameters.MaxTpduSize > bufferSize || parameters.MaxTpduSize > 65531)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445232505), null);
                    }

                    // negotiatedTpduSize is set only after every check has passed, so any
                    // exception above leaves the connection marked as failed.
                    ByteBuffers result = new ByteBuffers(sourceReference, parameters.CallingTsap, parameters.CalledTsap);
                    negotiatedTpduSize = parameters.MaxTpduSize;
                    return result;
                }
                finally
                {
                    // The payload can be null, as when no frame arrived, so it is only returned to
                    // the pool when present.
                    if (payload != null)
                    {
                        ArrayPool<byte>.Shared.Return(payload, true);
                    }
                }
            }
            catch (Exception exception) when (ExceptionExtensions.FailFastOnOutOfMemory(exception) && false)
            {
                throw;
            }
            finally
            {
                // The final block runs on success, on error and on cancellation, so the connection
                // never stays in the Connecting state.
                bool connected = negotiatedTpduSize.HasValue;
                lock (syncRoot)
                {
                    isConnecting = false;
                    if (connected)
                    {
                        // Storing tpduSize records the agreed size, and any later BeginConnect
                        // call is refused.
                        tpduSize = negotiatedTpduSize;
                    }
                    else
                    {
                        // After a failed or rejected handshake, handshakeFailed makes BeginConnect
                        // refuse every further attempt.
                        handshakeFailed = true;
                    }

                    // The state is Connected on success, Rejected if the peer sent a disconnect,
                    // and Failed for every other error.
                    TransitionState(connected ? ConnectionState2.Connected : rejected ? ConnectionState2.Rejected : ConnectionState2.Failed);
                }
            }
        }

        /// <summary>
        /// Collects the parameters of the connection confirm. It exists per handshake, so a field
        /// set by an earlier handshake can never leak into a later one.
        /// </summary>
        private sealed class ConnectParameters<T0> where T0 : struct, IExchangeAdapter
        {
            public ReadOnlyMemory<byte>? CallingTsap;

            public ReadOnlyMemory<byte>? CalledTsap;

            public int MaxTpduSize;

            public ConnectParameters()
            {
            }

            /// <summary>
            /// Takes one parameter from the confirm. If a code appears twice, the later value
            /// overwrites the earlier one.
            /// </summary>
            internal void ApplyParameter(int code, ReadOnlyMemory<byte> value)
            {
                if (code == 193)
                {
                    // The address bytes are copied because the payload array they point into goes
                    // back to the pool right after parsing.
                    CallingTsap = value.ToArray();
                }
                else if (code == 194)
                {
                    CalledTsap = value.ToArray();
                }
                else if (code == 192)
                {
                    // The size parameter must be exactly one byte long.
                    if (value.Length != 1)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445232561), null);
                    }

                    byte exponent = value.Span[0];
                    // Exponents of 31 or more are refused, because 1 << 31 would overflow a signed
                    // int into a negative value.
                    if (exponent >= 31)
                    {
                        throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445232505), null);
                    }

                    // For example, exponent 10 gives 1024. The range check after ReadParameters
                    // then limits the result to between 4 and bufferSize.
                    MaxTpduSize = 1 << exponent;
                }
                else
                {
                    // Any parameter code other than the three sent in the request is treated as a
                    // protocol violation.
                    throw new Rfc1006Exception(Rfc1006Error.ProtocolViolation, StringResources.GetString(-1445232479), null);
                }
            }
        }
    }

    /// <summary>
    /// Represents a thread-unsafe <see cref="int"/> value that is limited to the range from 0 to 65535.
    /// </summary>
    internal sealed class BoundedValue
    {
        /// <summary>
        /// Only SetValue checks the range. The initial value of 1 lies inside it.
        /// </summary>
        private int value;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BoundedValue()
        {
            // The counter starts at 1, not at 0.
            value = 1;
        }

        /// <summary>
        /// Gets a current counter value.
        /// </summary>
        public int GetValue()
        {
            return value;
        }

        /// <summary>
        /// Sets a current counter value.
        /// </summary>
        public void SetValue(int newValue)
        {
            // Both bounds are inclusive: 0 and 65535 are accepted, while -1 or 65536 throw
            // ArgumentOutOfRangeException and leave the old value in place.
            Guard2.EnsureInRange<int>(newValue, StringResources.GetString(-1445218812), 0, 65535);
            value = newValue;
        }
    }
}
