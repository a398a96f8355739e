/*
 * PeriodicWorker is driven as Start, any number of Trigger calls, then Stop or Dispose; Start again
 * after a stop begins a new run.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Runs an async job repeatedly on its own task: each pass waits up to the interval, and the job
/// runs only when that wait times out.
/// </summary>
internal sealed class PeriodicWorker : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly object syncRoot;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Func<Task> work;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private volatile bool stopRequested;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Task runTask;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private SemaphoreSlim wakeSignal;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Task stopTask;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int interval;

	public PeriodicWorker(Func<Task> work)
	{
		syncRoot = new object();
		// A completed task here makes StopAsync before any Start return at once instead of
		// touching the null runTask and wakeSignal.
		stopTask = Task.CompletedTask;
		// Milliseconds, as passed to SemaphoreSlim.WaitAsync; 60000 is one minute between runs.
		SetInterval(60000);
		this.work = work;
	}

	public int GetInterval()
	{
		return interval;
	}

	public void SetInterval(int value)
	{
		// Read anew for every wait, so a change takes effect from the next wait and does not cut
		// short the one in progress.
		interval = value;
	}

	public bool IsRunning()
	{
		lock (syncRoot)
		{
			return runTask != null;
		}
	}

	public void Start()
	{
		lock (syncRoot)
		{
			if (runTask != null)
			{
				throw new InvalidOperationException(StringTable.GetString(1156736530));
			}
			// The semaphore is also passed to the loop as a local, so the loop keeps its own
			// instance after StopCoreAsync nulls the field.
			SemaphoreSlim signal = (wakeSignal = new SemaphoreSlim(0));
			runTask = Task.Run(() => RunLoopAsync(signal));
			// Clearing stopTask lets the next StopAsync start a real stop for this run.
			stopTask = null;
		}
	}

	public void Stop()
	{
		// Blocks the caller until the loop task has finished.
		StopAsync().GetAwaiter().GetResult();
	}

	public Task StopAsync()
	{
		lock (syncRoot)
		{
			if (stopTask != null)
			{
				return stopTask;
			}
			return stopTask = StopCoreAsync();
		}
	}

	public void Trigger()
	{
		lock (syncRoot)
		{
			if (runTask == null)
			{
				throw new InvalidOperationException(StringTable.GetString(1156736567));
			}
			// Releasing only when the count is 0 keeps the semaphore from counting more than one
			// pending wake-up.
			if (wakeSignal.CurrentCount == 0)
			{
				wakeSignal.Release();
			}
		}
	}

	public void Dispose()
	{
		// Stops the loop synchronously; there is no finalizer, so an undisposed worker is stopped
		// only by an explicit call.
		DisposeCore(disposing: true);
		GC.SuppressFinalize(this);
	}

	protected void DisposeCore(bool disposing)
	{
		if (disposing)
		{
			Stop();
		}
	}

	private async Task RunLoopAsync(SemaphoreSlim waitSignal)
	{
		while (true)
		{
			// True means the semaphore was released before the interval ran out; false means the
			// interval elapsed.
			if (await waitSignal.WaitAsync(GetInterval()).ConfigureAwait(false))
			{
				// A release returns from the loop only after a stop request; any other release
				// starts a new wait without running the job.
				if (stopRequested)
				{
					return;
				}
				continue;
			}
			try
			{
				// Exceptions the filter lets through are dropped here, so one failing pass does
				// not end the loop.
				await work().ConfigureAwait(false);
			}
			catch (Exception ex) when (ExceptionFilters.FailFastIfOutOfMemory(ex))
			{
			}
		}
	}

	private async Task StopCoreAsync()
	{
		// Must be set before the release so the loop sees the stop request when its wait returns
		// true.
		stopRequested = true;
		if (wakeSignal.CurrentCount == 0)
		{
			wakeSignal.Release();
		}
		try
		{
			// Waits for the loop to return; its tasks were started with ConfigureAwait(false), so
			// this does not need the caller's context.
			await runTask.ConfigureAwait(false);
		}
		finally
		{
			// Runs even if the loop faulted, so a new Start is always possible once this task
			// completes.
			wakeSignal.Dispose();
			lock (syncRoot)
			{
				wakeSignal = null;
				runTask = null;
				stopRequested = false;
			}
		}
	}
}
