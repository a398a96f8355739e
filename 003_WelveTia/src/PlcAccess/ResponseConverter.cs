/*
 * The synchronous exchange adapter: each call runs the blocking Stream method and returns an
 * already completed ValueTask, so a core run with it completes before it returns and TakeResult and
 * GetResult only take its result or rethrow its exception (as 002's StreamAdapter does for its
 * own transport).
 */
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
	internal readonly struct ResponseConverter : IExchangeAdapter
	{
		public ValueTask<int> ReadAsyncValue(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			return new ValueTask<int>(stream.Read(buffer, offset, count));
		}

		public ValueTask WaitForDataAsync(Stream stream, CancellationToken cancellationToken)
		{
			// The blocking read that follows does the waiting.
			return default(ValueTask);
		}

		public ValueTask WriteAsyncValue(Stream stream, byte[] buffer, int offset, int count, CancellationToken cancellationToken)
		{
			stream.Write(buffer, offset, count);
			return default(ValueTask);
		}

		public ValueTask FlushAsyncValue(Stream stream, CancellationToken cancellationToken)
		{
			stream.Flush();
			return default(ValueTask);
		}

		public static T TakeResult<T>(ValueTask<T> task)
		{
			return task.GetAwaiter().GetResult();
		}

		public static void TakeResult(ValueTask task)
		{
			task.GetAwaiter().GetResult();
		}

		public static T GetResult<T>(ValueTask<T> task)
		{
			return TakeResult(task);
		}

		public static void GetResult(ValueTask task)
		{
			TakeResult(task);
		}
	}
}
