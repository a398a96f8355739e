/*
 * Awaitable request callback given a MessageSender-derived sender and a cancellation token; it is
 * contravariant in TSender.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
    internal delegate ValueTask AsyncRequestHandler<in TSender>(TSender sender, CancellationToken cancellationToken) where TSender : MessageSender;
}
