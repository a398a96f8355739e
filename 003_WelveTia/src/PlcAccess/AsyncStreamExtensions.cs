/*
 * Adapts the Task-based Stream methods to the ValueTask form that the exchange adapter interface
 * expects, passing each call and its cancellation token straight through. The struct holds no
 * state, so every copy behaves the same.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
	internal readonly struct AsyncStreamExtensions : IExchangeAdapter
	{
		public ValueTask<int> ReadAsyncValue(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			return new ValueTask<int>(stream.ReadAsync(buffer, offset, count, cancellationToken));
		}

		public async ValueTask WaitForDataAsync(Stream stream, CancellationToken cancellationToken)
		{
			// A zero-length read transfers no bytes, and it is awaited without resuming on the
			// captured context.
			await stream.ReadAsync(Array.Empty<byte>(), 0, 0, cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
		}

		public ValueTask WriteAsyncValue(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			return new ValueTask(stream.WriteAsync(buffer, offset, count, cancellationToken));
		}

		public ValueTask FlushAsyncValue(Stream stream, CancellationToken cancellationToken)
		{
			return new ValueTask(stream.FlushAsync(cancellationToken));
		}
	}
}
