/*
 * Satisfies the asynchronous stream interface with plain blocking calls: every method finishes its
 * stream work before returning an already completed ValueTask, and Wait unwraps such tasks
 * synchronously.
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

internal readonly struct StreamAdapter : IAsyncStreamIO
{
	public static void Wait(ValueTask task)
	{
		// GetResult rethrows a failure of the task directly rather than wrapped in an
		// AggregateException.
		task.GetAwaiter().GetResult();
	}

	public static T Wait<T>(ValueTask<T> task)
	{
		return task.GetAwaiter().GetResult();
	}

	public ValueTask<int> ReadAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
	{
		return new ValueTask<int>(stream.Read(buffer, offset, count));
	}

	public ValueTask ReadAsync(Stream stream, CancellationToken cancellationToken)
	{
		return default(ValueTask);
	}

	public ValueTask WriteAsync(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
	{
		stream.Write(buffer, offset, count);
		return default(ValueTask);
	}

	public ValueTask WriteAsync(Stream stream, CancellationToken cancellationToken)
	{
		stream.Flush();
		return default(ValueTask);
	}
}
