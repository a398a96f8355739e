/*
 * Opens an ISO transport connection over a stream. It builds and sends a connection request that
 * carries optional calling and called addresses and a proposed maximum data unit size. It then
 * reads the reply and either accepts the confirm or turns a disconnect into an exception. Connect
 * and ReceiveFrameAsync both read the options and run BeginConnect under the shared lock, which
 * refuses a second attempt, a completed connection or a prior failure. Both then run
 * ConnectCoreAsync, whose final block stores the negotiated size or sets pendingClose. A date-time
 * variable packs values into eight decimal-coded bytes through BcdConverter, beside reflection and
 * enum helpers and an address regex built from resource fragments.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using WelveTia.Advanced;
using Lorvirix.Link.IsoOnTcp;

namespace PlcAccess
{
    /// <summary>
    /// Adds the client connect handshake to Rfc1006Transport. It uses the inherited syncRoot lock
    /// and the isClosing, pendingClose and tpduSize fields as the connection's state, and only one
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
            // and hands the resulting ValueTask to ResponseConverter.Q to obtain the ByteBuffers
            // value.
            return ResponseConverter.Q<ByteBuffers>(ConnectCoreAsync<ResponseConverter>(default(ResponseConverter), callingTsap, calledTsap, localReference, frameLength, includeTpduSize, CancellationToken.None));
        }

        /// <summary>
        /// Validates the arguments outside the lock, then under syncRoot claims the connection for
        /// one handshake. Once it returns, ConnectCoreAsync must run, because only its final block
        /// clears isClosing and sets the end state.
        /// </summary>
        private void BeginConnect(ReadOnlyMemory<byte>? callingTsap, ReadOnlyMemory<byte>? calledTsap, int localReference, out int frameLength, out bool includeTpduSize)
        {
            Rfc1006Connection2.ValidateAndMeasure(bufferSize, callingTsap, calledTsap, localReference, out frameLength, out includeTpduSize);
            // Checks and update share one lock so that two callers cannot both pass the checks and
            // start concurrent handshakes.
            lock (syncRoot)
            {
                ThrowIfDisposed();
                if (isClosing)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445231739));
                }

                // A stored tpduSize means an earlier handshake succeeded, so connecting again is
                // refused.
                if (tpduSize.HasValue)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445231711));
                }

                // pendingClose is set by a failed or rejected handshake, and after that this
                // instance refuses any further connect.
                if (pendingClose)
                {
                    throw new InvalidOperationException(StringResources.GetString(-1445231678));
                }

                // isClosing marks a handshake in progress here; the earlier check rejects a
                // concurrent caller until the final block of ConnectCoreAsync resets it.
                isClosing = true;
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
                    isClosing = false;
                    if (connected)
                    {
                        // Storing tpduSize records the agreed size, and any later BeginConnect
                        // call is refused.
                        tpduSize = negotiatedTpduSize;
                    }
                    else
                    {
                        // After a failed or rejected handshake, pendingClose makes BeginConnect
                        // refuse every further attempt.
                        pendingClose = true;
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
    /// A controller date-time variable whose value must stay between PlcDateTimeType.MinValue and
    /// MaxValue. Constructors, the setter and IsValidValue all enforce this range, and static
    /// helpers convert to and from the 8-byte wire form.
    /// </summary>
    internal sealed class PlcDateTimeVariable : PlcVariable<DateTime>
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly DateTime MaxDateTime = PlcDateTimeType.MaxValue;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly DateTime MinDateTime = PlcDateTimeType.MinValue;

        public override DateTime Value
        {
            get
            {
                return base.Value;
            }
            // Reads from the device and relocated copies pass through this setter, so they are
            // range-checked as well.
            set
            {
                Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
                if (value < MinDateTime || value > MaxDateTime)
                {
                    throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216639));
                }

                base.Value = value;
            }
        }

        /// <summary>
        /// Constructors without a value start at MinDateTime, which always passes the range check.
        /// </summary>
        public PlcDateTimeVariable(PlcTarget target)
            : this(target, MinDateTime)
        {
        }

        public PlcDateTimeVariable(PlcDateTimeType type)
            : this(type, MinDateTime)
        {
        }

        public PlcDateTimeVariable(PlcTarget target, DateTime value)
            : this(PlcDateTimeType.Of(target), value)
        {
        }

        /// <summary>
        /// Every constructor ends up at this one or at the named one below, and both repeat the
        /// range check after the base constructor has run.
        /// </summary>
        public PlcDateTimeVariable(PlcDateTimeType type, DateTime value)
            : base(type, value)
        {
            if (value < MinDateTime || value > MaxDateTime)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216661));
            }
        }

        public PlcDateTimeVariable(PlcTarget target, PlcIdentifier name)
            : this(target, name, MinDateTime)
        {
        }

        public PlcDateTimeVariable(PlcDateTimeType type, PlcIdentifier name)
            : this(type, name, MinDateTime)
        {
        }

        public PlcDateTimeVariable(PlcTarget target, PlcIdentifier name, DateTime value)
            : this(PlcDateTimeType.Of(target), name, value)
        {
        }

        public PlcDateTimeVariable(PlcDateTimeType type, PlcIdentifier name, DateTime value)
            : base(type, name, value)
        {
            if (value < MinDateTime || value > MaxDateTime)
            {
                throw new ArgumentOutOfRangeException(StringResources.GetString(-1445216644));
            }
        }

        /// <summary>
        /// Builds the 8-byte form: bytes 0 to 5 hold year, month, day, hour, minute and second as
        /// two-digit BCD. Byte 6 holds the millisecond hundreds and tens, and byte 7 holds the
        /// millisecond ones in its high nibble and the weekday in its low nibble. For example, a
        /// Wednesday at 456 ms gives byte 6 = 0x45 and byte 7 = 0x64.
        /// </summary>
        public static byte[] ToS7Bytes(DateTime value)
        {
            byte[] bytes = new byte[8];
            // Only two year digits are stored. 1995 is written as 95 and 2024 as 24, and IntToBcd
            // throws for any year outside 1900 to 2099.
            if (value.Year < 2000)
            {
                bytes[0] = BcdConverter.IntToBcd(value.Year - 1900);
            }
            else
            {
                bytes[0] = BcdConverter.IntToBcd(value.Year - 2000);
            }

            bytes[1] = BcdConverter.IntToBcd(value.Month);
            bytes[2] = BcdConverter.IntToBcd(value.Day);
            bytes[3] = BcdConverter.IntToBcd(value.Hour);
            bytes[4] = BcdConverter.IntToBcd(value.Minute);
            bytes[5] = BcdConverter.IntToBcd(value.Second);
            // Millisecond digits are packed as raw nibbles rather than through IntToBcd, because
            // three digits span two bytes.
            int milliseconds = value.Millisecond;
            int hundreds = milliseconds / 100;
            bytes[6] = (byte)(hundreds << 4);
            bytes[6] |= (byte)((milliseconds - hundreds * 100) / 10);
            bytes[7] = (byte)(milliseconds % 10 << 4);
            // DayOfWeek runs from Sunday = 0, so the stored weekday runs from Sunday = 1 to
            // Saturday = 7.
            bytes[7] |= (byte)((int)value.DayOfWeek + 1);
            return bytes;
        }

        /// <summary>
        /// Reverses ToS7Bytes. It ignores the weekday nibble and any bytes after the eighth.
        /// </summary>
        public static DateTime FromS7Bytes(byte[] bytes)
        {
            // At least 8 bytes are required; a longer array is accepted and its extra bytes are
            // ignored.
            Guard2.EnsureInRange<int>(bytes.Length, StringResources.GetString(-1445216630), 8, int.MaxValue);
            int year = BcdConverter.BcdToInt(bytes[0]);
            // Two-digit years from 90 to 99 map to 1990 to 1999, and 00 to 89 map to 2000 to 2089.
            // So 0x95 reads as 1995 and 0x24 as 2024.
            if (year < 90)
            {
                year += 2000;
            }
            else
            {
                year += 1900;
            }

            int month = BcdConverter.BcdToInt(bytes[1]);
            int day = BcdConverter.BcdToInt(bytes[2]);
            int hour = BcdConverter.BcdToInt(bytes[3]);
            int minute = BcdConverter.BcdToInt(bytes[4]);
            int second = BcdConverter.BcdToInt(bytes[5]);
            // For example, byte 6 = 0x45 and byte 7 = 0x64 give 400 + 50 + 6 = 456 ms.
            int hundreds = ((bytes[6] & 0xF0) >> 4) * 100;
            int tens = (bytes[6] & 0xF) * 10;
            int ones = (bytes[7] & 0xF0) >> 4;
            int milliseconds = hundreds + tens + ones;
            // A month or day of 0 is raised to 1 so that the DateTime constructor does not throw
            // on it. Other out-of-range fields still throw there.
            if (month == 0)
            {
                month = 1;
            }

            if (day == 0)
            {
                day = 1;
            }

            return new DateTime(year, month, day, hour, minute, second, milliseconds);
        }

        /// <summary>
        /// The base check runs first, so the cast to DateTime is only reached for values the base
        /// accepts.
        /// </summary>
        public override bool IsValidValue(object? value)
        {
            bool num = base.IsValidValue(value);
            if (num)
            {
                DateTime dateTime = (DateTime)value!;
                num = dateTime >= MinDateTime && dateTime <= MaxDateTime;
            }

            return num;
        }

        /// <summary>
        /// The result goes through the Value setter, so a device date outside the allowed range
        /// throws instead of being stored.
        /// </summary>
        protected override DateTime ReadFromDevice(PlcDeviceConnection connection)
        {
            Value = connection.ReadDateTime((PlcDateTimeType)Type);
            return Value;
        }

        /// <summary>
        /// The copy keeps this variable's name and current value and casts the new address to
        /// PlcTarget.
        /// </summary>
        protected override PlcValue2 CreateRelocated(PlcAddress address)
        {
            return new PlcDateTimeVariable((PlcTarget)address, Name, Value);
        }

        /// <summary>
        /// Value is updated only after the device write returns, so a failed write leaves the
        /// cached value unchanged.
        /// </summary>
        protected override void WriteToDevice(PlcDeviceConnection connection, DateTime value)
        {
            connection.WriteDateTime((PlcDateTimeType)Type, value);
            Value = value;
        }
    }

    /// <summary>
    /// Reflection helpers that return null or an empty sequence when reading attributes throws
    /// TypeLoadException, for example when an attribute's type cannot be loaded. Overloads without
    /// an inherit parameter pass false.
    /// </summary>
    internal static class AttributeExtensions
    {
        public static Attribute? GetAttribute(this ICustomAttributeProvider provider)
        {
            return AttributeExtensions.GetFirstAttributeInherit(provider, false);
        }

        public static Attribute? GetFirstAttributeOfType(this ICustomAttributeProvider provider, Type attributeType)
        {
            return AttributeExtensions.GetFirstAttributeOfTypeInherit(provider, attributeType, false);
        }

        /// <summary>
        /// Returns the first element that GetCustomAttributes gives back, whatever its type, or
        /// null when there is none.
        /// </summary>
        public static Attribute? GetFirstAttributeInherit(this ICustomAttributeProvider provider, bool inherit)
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                // The array starts out empty so that it always has a value, and a
                // TypeLoadException is treated the same as having no attributes.
                array = provider.GetCustomAttributes(inherit);
            }
            catch (TypeLoadException)
            {
                return null;
            }

            if (array.Length == 0)
            {
                return null;
            }

            return (Attribute)array[0];
        }

        public static Attribute? GetFirstAttributeOfTypeInherit(this ICustomAttributeProvider provider, Type attributeType, bool inherit)
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                array = provider.GetCustomAttributes(attributeType, inherit);
            }
            catch (TypeLoadException)
            {
                return null;
            }

            if (array.Length == 0)
            {
                return null;
            }

            return (Attribute)array[0];
        }

        /// <summary>
        /// Returns the first attribute that is of type T or derives from it, or null.
        /// </summary>
        public static T? GetAttribute<T>(this ICustomAttributeProvider provider) where T : Attribute
        {
            return AttributeExtensions.GetAttributeInherit<T>(provider, false);
        }

        public static T? GetAttributeInherit<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                array = provider.GetCustomAttributes(typeof(T), inherit);
            }
            catch (TypeLoadException)
            {
                return null;
            }

            if (array.Length == 0)
            {
                return null;
            }

            // The as cast gives null rather than throwing if an element is not a T.
            return array[0] as T;
        }

        public static IEnumerable<Attribute> GetAttributes(this ICustomAttributeProvider provider)
        {
            return GetAttributeInherit(provider, false);
        }

        /// <summary>
        /// Returns every attribute as a sequence. Cast converts the elements lazily, each as it is
        /// enumerated.
        /// </summary>
        public static IEnumerable<Attribute> GetAttributeInherit(this ICustomAttributeProvider provider, bool inherit)
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                array = provider.GetCustomAttributes(inherit);
            }
            catch (TypeLoadException)
            {
                return Enumerable.Empty<Attribute>();
            }

            // Only TypeLoadException is caught; other exceptions from GetCustomAttributes
            // propagate.
            return Enumerable.Cast<Attribute>((IEnumerable)array);
        }

        public static IEnumerable<T> GetAttributesOfType<T>(this ICustomAttributeProvider provider) where T : Attribute
        {
            return AttributeExtensions.GetAttributesOfTypeInherit<T>(provider, false);
        }

        public static IEnumerable<T> GetAttributesOfTypeInherit<T>(this ICustomAttributeProvider provider, bool inherit) where T : Attribute
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            object[] array = Array.Empty<object>();
            try
            {
                array = provider.GetCustomAttributes(typeof(T), inherit);
            }
            catch (TypeLoadException)
            {
                return Enumerable.Empty<T>();
            }

            return Enumerable.Cast<T>((IEnumerable)array);
        }

        public static bool IsAttributeDefined<T>(this ICustomAttributeProvider provider)
        {
            return IsAttributeDefinedInherit<T>(provider, false);
        }

        /// <summary>
        /// T has no Attribute constraint here. It is passed straight to IsDefined, and a
        /// TypeLoadException yields false.
        /// </summary>
        public static bool IsAttributeDefinedInherit<T>(this ICustomAttributeProvider provider, bool inherit)
        {
            Guard2.EnsureNotNull(provider, StringResources.GetString(-1445202454), false);
            try
            {
                return provider.IsDefined(typeof(T), inherit);
            }
            catch (TypeLoadException)
            {
            }

            return false;
        }
    }

    internal static class EnumExtensions
    {
        /// <summary>
        /// Returns the name of the enum member for this value. Enum.GetName returns null when the
        /// value matches no defined member, such as a combination of flags.
        /// </summary>
        public static string GetEnumName(this Enum value)
        {
            Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);
            return Enum.GetName(value.GetType(), value);
        }
    }

    /// <summary>
    /// A compiled regex for controller addresses, assembled from resource fragments. The chosen
    /// variant selects the alternation list in its final group.
    /// </summary>
    [Serializable]
    internal sealed class PlcAddressRegex : Regex
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly string NumberPattern = StringResources.GetString(-1445219795);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly string SuffixPattern = StringResources.GetString(-1445219783);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        public static readonly string BasePattern = StringResources.GetString(-1445224379);

        /// <summary>
        /// Holds the variant passed to the public constructor. The serialization constructor does
        /// not set it, so a deserialized instance keeps the field's default value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PatternVariant variant;

        /// <summary>
        /// The pattern is built in the base constructor call, before the field is assigned, so
        /// BuildPattern must be static and use only its argument.
        /// </summary>
        public PlcAddressRegex(PatternVariant variant)
            : base(PlcAddressRegex.BuildPattern(variant), GetOptions())
        {
            this.variant = variant;
        }

        private PlcAddressRegex(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public PatternVariant GetVariant()
        {
            return variant;
        }

        /// <summary>
        /// IgnorePatternWhitespace makes unescaped spaces in the pattern fragments insignificant,
        /// and Compiled trades construction time for faster matching.
        /// </summary>
        private static RegexOptions GetOptions()
        {
            return RegexOptions.IgnoreCase | RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnorePatternWhitespace;
        }

        /// <summary>
        /// Both branches join the same base, number and suffix fragments and differ only in the
        /// eight-item alternation list near the end. The default variant uses one list, and every
        /// other value uses the second.
        /// </summary>
        private static string BuildPattern(PatternVariant variant)
        {
            if (variant == default(PatternVariant))
            {
                return StringResources.GetString(-1445224359) + BasePattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), StringResources.GetString(-1445219525), StringResources.GetString(-1445224342)) + StringResources.GetString(-1445224324) + NumberPattern + StringResources.GetString(-1445224306) + SuffixPattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), StringResources.GetString(-1445219533), StringResources.GetString(-1445219518), StringResources.GetString(-1445219510), StringResources.GetString(-1445219502), StringResources.GetString(-1445219494), StringResources.GetString(-1445219486), StringResources.GetString(-1445219467), StringResources.GetString(-1445219460)) + StringResources.GetString(-1445224293);
            }

            return StringResources.GetString(-1445224359) + BasePattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), StringResources.GetString(-1445219525), StringResources.GetString(-1445224342)) + StringResources.GetString(-1445224324) + NumberPattern + StringResources.GetString(-1445224306) + SuffixPattern + StringResources.GetString(-1445219552) + string.Join(StringResources.GetString(-1445219541), StringResources.GetString(-1445219332), StringResources.GetString(-1445219518), StringResources.GetString(-1445217276), StringResources.GetString(-1445219502), StringResources.GetString(-1445217268), StringResources.GetString(-1445217260), StringResources.GetString(-1445217249), StringResources.GetString(-1445219460)) + StringResources.GetString(-1445224293);
        }
    }

    /// <summary>
    /// Converts between integers and two-digit packed BCD bytes, one decimal digit per nibble.
    /// </summary>
    internal static class BcdConverter
    {
        public static byte ShortToBcd(short value)
        {
            return BcdConverter.IntToBcd(value);
        }

        /// <summary>
        /// Accepts 0 to 99 only, and throws for anything else. For example, 47 becomes 0x47: the
        /// tens digit 4 is shifted into the high nibble and the ones digit 7 fills the low nibble.
        /// </summary>
        public static byte IntToBcd(int value)
        {
            Guard2.EnsureInRange<int>(value, StringResources.GetString(-1445218812), 0, 99);
            int num = value / 10 << 4;
            int num2 = value % 10;
            return (byte)(num | num2);
        }

        public static short BcdToShort(byte value)
        {
            return (short)BcdToInt(value);
        }

        /// <summary>
        /// The nibbles are not validated, so a byte such as 0x3A decodes to 3 * 10 + 10 = 40
        /// instead of throwing.
        /// </summary>
        public static int BcdToInt(byte value)
        {
            int num = (value & 0xF0) >> 4;
            int num2 = value & 0xF;
            return num * 10 + num2;
        }
    }
}
