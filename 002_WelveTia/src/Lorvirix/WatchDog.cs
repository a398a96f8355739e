using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Lorvirix {

    /// <summary>
    /// Invokes a pulse callback whenever the interval elapses without a reset.
    /// </summary>
    public class WatchDog : IDisposable {

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object syncRoot;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Func<Task> pulse;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private volatile bool isStopping;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Task runTask;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private SemaphoreSlim signal;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Task stopTask;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int interval;

        /// <summary>
        /// Initializes a new instance of the <see cref="WatchDog"/> class.
        /// </summary>
        /// <param name="pulse">The callback invoked when the interval elapses.</param>
        public WatchDog(Func<Task> pulse) {
            this.syncRoot = new object();
            // Starts completed so a StopAsync call before Start returns at once instead of
            // touching a null runTask.
            this.stopTask = Task.CompletedTask;
            this.Interval = 60000;
            this.pulse = pulse;
        }

        /// <summary>
        /// Gets or sets the interval, in milliseconds, after which the pulse callback is invoked.
        /// </summary>
        public int Interval {
            get { return this.interval; }
            set { this.interval = value; }
        }

        /// <summary>
        /// Gets whether the watch dog has been started.
        /// </summary>
        public bool IsStarted {
            get {
                lock (this.syncRoot) {
                    return this.runTask != null;
                }
            }
        }

        /// <summary>
        /// Starts the watch dog.
        /// </summary>
        public void Start() {
            lock (this.syncRoot) {
                if (this.runTask != null)
                    throw new InvalidOperationException(ResourceStrings2.GetString(-1955393549));

                // The loop keeps its own semaphore and is unaffected when the field is later
                // cleared.
                SemaphoreSlim signal = this.signal = new SemaphoreSlim(0);
                this.runTask = Task.Run(() => this.RunLoopAsync(signal));
                // Cleared so the next StopAsync begins a new stop rather than returning the
                // previous one.
                this.stopTask = null;
            }
        }

        /// <summary>
        /// Stops the watch dog and waits until it has stopped.
        /// </summary>
        public void Stop() {
            // Blocks until the loop ends, so calling it from the pulse callback would wait on
            // itself.
            this.StopAsync().GetAwaiter().GetResult();
        }

        /// <summary>
        /// Stops the watch dog.
        /// </summary>
        /// <returns>A task that completes when the watch dog has stopped.</returns>
        public Task StopAsync() {
            lock (this.syncRoot) {
                if (this.stopTask != null)
                    return this.stopTask;

                return this.stopTask = this.StopCoreAsync();
            }
        }

        /// <summary>
        /// Restarts the current interval.
        /// </summary>
        public void Reset() {
            lock (this.syncRoot) {
                if (this.runTask == null)
                    throw new InvalidOperationException(ResourceStrings2.GetString(-1955393588));

                // Releasing only at zero caps the count at one, so repeated resets within one wait
                // act as one.
                if (this.signal.CurrentCount == 0)
                    this.signal.Release();
            }
        }

        public void Dispose() {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing)
                this.Stop();
        }

        private async Task RunLoopAsync(SemaphoreSlim signal) {
            while (true) {
                // True means a reset or a stop woke the loop. False means the interval passed
                // quietly, so pulse runs.
                if (await signal.WaitAsync(this.Interval).ConfigureAwait(false)) {
                    if (this.isStopping)
                        return;

                    continue;
                }

                // Non-fatal pulse failures are swallowed so the watch dog keeps running.
                try {
                    await this.pulse().ConfigureAwait(false);
                }
                catch (Exception ex) when (ExceptionExtensions.IsNotFatal(ex)) {
                }
            }
        }

        private async Task StopCoreAsync() {
            // Set before the release so the woken loop sees it and exits instead of restarting the
            // wait.
            this.isStopping = true;

            if (this.signal.CurrentCount == 0)
                this.signal.Release();

            try {
                await this.runTask.ConfigureAwait(false);
            }
            finally {
                this.signal.Dispose();

                // Cleared under the lock so IsStarted turns false and Start may run again.
                lock (this.syncRoot) {
                    this.signal = null;
                    this.runTask = null;
                    this.isStopping = false;
                }
            }
        }
    }
}
