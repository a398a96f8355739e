/*
 * State of an engine connection. The COM connection casts it by number to
 * PlcDeviceConnectionState, so each state takes the value of its COM counterpart.
 */
internal enum ConnectionState
{
    None = 0,
    Ready = 2,
    Working = 3,
    Connected = 4,
    Offline = 5,
    Faulted = 6,
    Closed = 8,
    Disposed = 9
}
