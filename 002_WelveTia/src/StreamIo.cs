/*
 * Adapts Task-based Stream calls to the ValueTask shape of IAsyncStreamIO. Each buffer, range and
 * cancellation token passes through unchanged. The overloads without a buffer issue a zero-byte
 * read and a flush respectively.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal readonly struct StreamIo : IAsyncStreamIO
{
    public ValueTask<int> ReadAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        return new ValueTask<int>(stream.ReadAsync(buffer, offset, count, cancellationToken));
    }

    public async ValueTask ReadAsync(Stream stream, CancellationToken cancellationToken)
    {
        // A zero-length read copies no bytes. Only its completion is awaited, and the count is
        // discarded.
        await stream.ReadAsync(Array.Empty<byte>(), 0, 0, cancellationToken).ConfigureAwait(false);
    }

    public ValueTask WriteAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
    {
        return new ValueTask(stream.WriteAsync(buffer, offset, count, cancellationToken));
    }

    public ValueTask WriteAsync(Stream stream, CancellationToken cancellationToken)
    {
        return new ValueTask(stream.FlushAsync(cancellationToken));
    }
}
