/*
 * Kinds of protocol failure that a ProtocolIOException carries, one for each place of the
 * ISO-on-TCP and COTP code that throws one.
 */
internal enum ErrorCode
{
    Unknown,
    ConnectionClosed,
    ErrorResponse,
    InvalidResponse,
    Timeout,
    Unsupported,
    Faulted,
    ProtocolError,
    ProtocolViolation,
    EndOfStream,
    InvalidFrame,
    ReceiveError,
    PlcWrongBufferSize,
    UAC_E_REFERENCE_IS_NULL
}
