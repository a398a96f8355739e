/*
 * Awaitable callback run with a client connection and a cancellation token.
 */
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
    internal delegate ValueTask AsyncCompletionHandler(ClientConnection connection, CancellationToken cancellationToken);
}
