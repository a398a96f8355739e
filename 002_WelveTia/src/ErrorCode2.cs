/*
 * Result of an engine call. The COM status casts it by number to PlcStatusCode, so the codes that
 * have a COM counterpart take its value: 0 none, 1 success, negative values for failures. Codes
 * the COM list does not name take values of their own, positive ones for the successes that
 * callers fold into Success.
 */
internal enum ErrorCode2
{
    None = 0,
    Success = 1,
    Completed = 3,
    SuccessWithWarning = 4,
    PartialSuccess = 5,
    CONTINUE = 6,
    REACHED = 7,
    Timeout = -1,
    NotConnected = -3,
    Failed = -5,
    DeviceNotFound = -6,
    SocketError = -7,
    OutOfRange = -9,
    AccessDenied = -10,
    NotSupported = -11,
    TimeoutConnectingPlc = -40,
    ConnectionRefused = -41,
    ConnectionLost = -42,
    Aborted = -43,
    Canceled = -44,
    ProtocolError = -45,
    InvalidResponse = -46,
    InvalidData = -47,
    InvalidTag = -48,
    InvalidAddress = -49,
    InvalidArgument = -50,
    DeviceError = -51,
    DeviceBusy = -52,
    InternalError = -53,
    SystemError = -54,
    EXCEPTION = -55
}
