using System.Threading;
using System.Threading.Tasks;

internal interface IAsyncStreamIO
{
	ValueTask<int> ReadAsync(System.IO.Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken);

	ValueTask ReadAsync(System.IO.Stream stream, CancellationToken cancellationToken);

	ValueTask WriteAsync(System.IO.Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken);

	ValueTask WriteAsync(System.IO.Stream stream, CancellationToken cancellationToken);
}
