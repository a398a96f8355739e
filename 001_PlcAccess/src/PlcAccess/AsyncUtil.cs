/*
 * Runs background work and turns its failures into exceptions rethrown on the thread pool, where
 * they are not swallowed by an unobserved task.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace PlcAccess
{
	internal static class AsyncUtil
	{
		/// <summary>
		/// ExceptionDispatchInfo keeps the original stack trace when the exception is thrown again
		/// on a pool thread.
		/// </summary>
		public static void ThrowOnThreadPool(Exception exception) => ThreadPool.QueueUserWorkItem((exc) => ((ExceptionDispatchInfo) exc).Throw(), ExceptionDispatchInfo.Capture(exception));

		public static async Task RunAsyncSafely(Func<Task> transactionTask)
		{
			try
			{
				await transactionTask().ConfigureAwait(false);
			}
			catch(Exception exception)
			{
				ThrowOnThreadPool(exception);

				try
				{
					// Awaits a task that nothing completes, so after a failure RunAsyncSafely
					// never finishes. FailFast runs only if this await itself throws.
					await new TaskCompletionSource<object>().Task.ConfigureAwait(false);
				}
				catch(Exception e)
				{
					Environment.FailFast(e.Message, e);
				}
			}
		}

		public static Task RunOnThreadPool(Func<Task> transactionTask) => Task.Run(() => RunAsyncSafely(transactionTask));
	}
}
