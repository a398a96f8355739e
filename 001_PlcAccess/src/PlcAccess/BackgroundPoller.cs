/*
 * Runs an async callback over and over on a thread-pool task, once each time a wait of the set
 * interval ends without a signal. Start creates a fresh semaphore and loop task. Signal wakes the
 * loop early, which restarts the wait without running the callback. StopAsync raises the stopping
 * flag, wakes the loop and awaits its end. Shared fields change under syncRoot, and Dispose does a
 * blocking stop.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
namespace PlcAccess
{
	internal sealed class BackgroundPoller : IDisposable
	{
		public BackgroundPoller(Func<Task> callback)
		{
			this.syncRoot = new object();
			// A completed stopTask before any Start makes Stop and StopAsync return at once for a
			// poller that never ran.
			this.stopTask = Task.CompletedTask;
			// The default wait is 60000 milliseconds, and a new interval takes effect at the start
			// of the next wait.
			this.SetInterval(60000);
			this.callback = callback;
		}
		public int GetInterval()
		{
			return this.interval;
		}
		public void SetInterval(int interval)
		{
			this.interval = interval;
		}
		public bool IsRunning()
		{
			bool result;
			lock (this.syncRoot)
			{
				result = (this.runTask != null);
			}
			return result;
		}
		public void Start()
		{
			lock (this.syncRoot)
			{
				if (this.runTask != null)
				{
					throw new InvalidOperationException(StringResources.GetString(-1445203668));
				}
				SemaphoreSlim signal = this.signal = new SemaphoreSlim(0);
				this.runTask = Task.Run(() => this.RunLoopAsync(signal));
				// Clearing stopTask lets the next StopAsync create a new stop for this run.
				this.stopTask = null;
			}
		}
		public void Stop()
		{
			this.StopAsync().GetAwaiter().GetResult();
		}
		public Task StopAsync()
		{
			Task result;
			lock (this.syncRoot)
			{
				// Repeated or concurrent stop calls share one stop task rather than stopping
				// twice.
				if (this.stopTask != null)
				{
					result = this.stopTask;
				}
				else
				{
					result = (this.stopTask = this.StopCoreAsync());
				}
			}
			return result;
		}
		public void Signal()
		{
			lock (this.syncRoot)
			{
				if (this.runTask == null)
				{
					throw new InvalidOperationException(StringResources.GetString(-1445203639));
				}
				// Releasing only when the count is zero keeps it at most one, so many signals
				// before the loop wakes make a single wake-up.
				if (this.signal.CurrentCount == 0)
				{
					this.signal.Release();
				}
			}
		}
		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected void Dispose(bool disposing)
		{
			if (disposing)
			{
				this.Stop();
			}
		}
		private async Task RunLoopAsync(SemaphoreSlim signal)
		{
			while (true)
			{
				// This is true when Signal or StopCoreAsync released the semaphore, and false when
				// the interval ran out.
				bool signaled = await signal.WaitAsync(this.GetInterval()).ConfigureAwait(false);
				if (signaled)
				{
					if (this.stopping)
					{
						return;
					}
					continue;
				}
				// An exception is swallowed only when the FailFastOnOutOfMemory filter returns
				// true, and the loop then keeps polling.
				try
				{
					await this.callback().ConfigureAwait(false);
				}
				catch (Exception ex) when (ExceptionExtensions.FailFastOnOutOfMemory(ex))
				{
				}
			}
		}
		private async Task StopCoreAsync()
		{
			this.stopping = true;
			if (this.signal.CurrentCount == 0)
			{
				this.signal.Release();
			}
			try
			{
				await this.runTask.ConfigureAwait(false);
			}
			finally
			{
				// The semaphore is disposed and the fields cleared even if the loop task faulted,
				// so Start can be called again.
				this.signal.Dispose();
				lock (this.syncRoot)
				{
					this.signal = null;
					this.runTask = null;
					this.stopping = false;
				}
			}
		}
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly object syncRoot;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<Task> callback;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private volatile bool stopping;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Task runTask;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SemaphoreSlim signal;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Task stopTask;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int interval;
	}
}
