/*
 * Error kinds for the ISO-on-TCP transport; values run from 1 to 5, so 0 names none.
 */
namespace Lorvirix.Link.IsoOnTcp
{
    internal enum Rfc1006Error
    {
        ProtocolViolation = 1,
        ConnectionRejected,
        ConnectionClosedPrematurely,
        MessageTooLarge,
        Aborted
    }
}
