/*
 * The stream calls that the transport's generic read and write cores make through a struct
 * adapter: AsyncStreamExtensions passes them to the Task-based Stream methods, ResponseConverter
 * runs them synchronously.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
	internal interface IExchangeAdapter
	{
		ValueTask<int> ReadAsyncValue(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken);

		ValueTask WaitForDataAsync(Stream stream, CancellationToken cancellationToken);

		ValueTask WriteAsyncValue(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken);

		ValueTask FlushAsyncValue(Stream stream, CancellationToken cancellationToken);
	}
}
