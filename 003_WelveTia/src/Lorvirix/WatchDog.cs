using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Lorvirix {

	/// <summary>
	/// Peforms periodical work. 
	/// </summary>
	public class WatchDog : IDisposable {
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly object syncRoot = new object();
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<Task> pulse;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private volatile bool stopping;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private Task task;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private SemaphoreSlim signal;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private int interval;

		/// <summary>
		/// The constructor.
		/// </summary>
		public WatchDog(Func<Task> pulse) {
			// Default interval is 60000 milliseconds, one minute; it can be changed before or
			// after Start.
			Interval = 60000;
			this.pulse = pulse;
		}

		/// <summary>
		/// Gets/Sets the interval.
		/// </summary>
		public int Interval {
			get { return interval; }
			set { interval = value; }
		}

		/// <summary>
		/// Gets the status.
		/// </summary>
		public bool IsStarted {
			get {
				lock (syncRoot) {
					return task != null;
				}
			}
		}

		/// <summary>
		/// Starts the service.
		/// </summary>
		public void Start() {

			lock (syncRoot) {
				if (task != null) {
					throw new InvalidOperationException(@"Die Überwachung wurde bereits gestartet.");
				}
				// Each run gets its own semaphore so a later Start never shares a signal with a
				// run still finishing.
				var current = (signal = new SemaphoreSlim(0));
				task = Task.Run(() => RunAsync(current));
			}
		}

		/// <summary>
		/// Stops the service.
		/// </summary>
		public void Stop() {

			// Does nothing when not started; a second concurrent stop throws from Request.
			if (!Request()) {
				return;
			}

			try {
				task.GetAwaiter().GetResult();

			} finally {
				// Cleanup runs even if the task faulted, so the watchdog can be started again.
				End();
			}
		}

		/// <summary>
		/// Stops the service.
		/// </summary>
		public async Task StopAsync() {

			if (!Request()) {
				return;
			}

			try {
				await task.ConfigureAwait(false);

			} finally {
				End();
			}
		}

		/// <summary>
		/// Resets the interval.
		/// </summary>
		public void Reset() {

			lock (syncRoot) {
				if (task == null) {
					throw new InvalidOperationException(@"Die Überwachung ist nicht gestartet.");
				}
				// Capping the count at one makes several resets before the next wait count as a
				// single restart of the interval.
				if (signal.CurrentCount == 0) {
					signal.Release();
				}
			}
		}

		/// <summary>
		/// Releases all resources.
		/// </summary>
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the resources.
		/// </summary>
		protected virtual void Dispose(bool disposing) {
			if (disposing) {
				Stop();
			}
		}

		/// <summary>
		/// Requests the service to stop.
		/// </summary>
		private bool Request() {

			lock (syncRoot) {
				if (task == null) {
					return false;
				}
				if (stopping) {
					throw new InvalidOperationException(@"Die Überwachung wird bereits gestoppt.");
				}
				// Set before the release so the waiting loop sees it when woken and exits instead
				// of restarting the interval.
				stopping = true;

				if (signal.CurrentCount == 0) {
					signal.Release();
				}
				return true;
			}
		}

		/// <summary>
		/// Ends the service.
		/// </summary>
		private void End() {
			SemaphoreSlim current;

			lock (syncRoot) {
				current = signal;
				signal = null;
				task = null;
				stopping = false;
			}
			// Disposed outside the lock; the loop has already ended, so nothing waits on it.
			current.Dispose();
		}

		/// <summary>
		/// Performs the work.
		/// </summary>
		private async Task RunAsync(SemaphoreSlim current) {
			do {
				// A signal means reset or stop; only a timeout runs the pulse.
				if (await current.WaitAsync(Interval).ConfigureAwait(false)) {
					if (stopping) {
						break;
					}
					continue;
				}

				try {
					await pulse().ConfigureAwait(false);

				} catch (Exception ex) when (global::PlcAccess.ExceptionExtensions.FailFastOnOutOfMemory(ex)) { }
			} while (true);
		}
	}
}
