/*
 * Runs async work on the thread pool, and makes an exception from background work escape as an
 * unhandled exception instead of being lost with a discarded task.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

internal static class AsyncHelper
{
	/// <summary>
	/// The capture is thrown inside a pool work item, so the exception goes unhandled there with
	/// its original stack trace.
	/// </summary>
	public static void RethrowOnThreadPool(Exception exception)
	{
		ThreadPool.QueueUserWorkItem(delegate(object s)
		{
			((ExceptionDispatchInfo)s).Throw();
		}, ExceptionDispatchInfo.Capture(exception));
	}

	public async static Task ExecuteGuarded(Func<Task> work)
	{
		Exception captured = null;
		try
		{
			await work().ConfigureAwait(continueOnCapturedContext: false);
			return;
		}
		catch (Exception ex)
		{
			captured = ex;
		}
		if (captured != null)
		{
			try
			{
				RethrowOnThreadPool(captured);
				// Awaits a task that never completes, so the method doesn't finish once work has
				// failed. FailFast runs only if this block itself throws.
				await new TaskCompletionSource<object>().Task.ConfigureAwait(continueOnCapturedContext: false);
			}
			catch (Exception ex2)
			{
				Environment.FailFast(ex2.Message, ex2);
			}
		}
	}

	public static Task StartOnThreadPool(Func<Task> work)
	{
		return Task.Run(delegate
		{
			Task task = work();
			// A task in the Created state is started on the default scheduler. Task.Run then
			// unwraps whichever task is returned.
			if (task.Status == TaskStatus.Created)
			{
				task.Start(TaskScheduler.Default);
			}
			return task;
		}, default(CancellationToken));
	}
}
