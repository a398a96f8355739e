/*
 * States of a FramedStream's exchange: the connection request moves it from Connecting to
 * Connected, Rejected or Failed; Closed and Aborted are final.
 */
internal enum ExchangeState
{
    None,
    Connecting,
    Connected,
    Rejected,
    Failed,
    Closed,
    Aborted
}
