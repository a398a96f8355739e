/*
 * Runs a background loop that awaits the pulse callback each time Interval milliseconds pass
 * without a Reset. Start creates a zero-count semaphore and runs WatchAsync on the thread pool.
 * Reset releases that semaphore, so the pending wait ends early and the timer restarts. Stop and
 * StopAsync set shouldStop, release the semaphore and wait for the loop to exit. Cleanup then
 * disposes the semaphore and clears the state, after which Start may be called again. syncRoot
 * guards task, semaphore and shouldStop.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;

namespace Lorvirix
{
    public class WatchDog : IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly object syncRoot;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        readonly Func<Task> pulse;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        volatile bool shouldStop;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        Task task;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        SemaphoreSlim semaphore;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int interval;

        #region Public Members

        public WatchDog(Func<Task> pulse)
        {
            syncRoot = new object();
            // Default period is 60000 ms, one minute; the loop reads Interval afresh before each
            // wait, so a change applies from the next wait.
            Interval = 60000;
            this.pulse = pulse;
        }

        public int Interval
        {
            get => interval;
            set => interval = value;
        }

        public bool IsStarted
        {
            get
            {
                lock (syncRoot)
                {
                    return task != null;
                }
            }
        }

        public void Start()
        {
            lock (syncRoot)
            {
                // Only one loop may run at a time, so a second Start before Stop throws.
                if (task != null)
                    throw new InvalidOperationException("Bereits gestartet");

                var capturedSemaphore = semaphore = new SemaphoreSlim(0);
                task = Task.Run(() => WatchAsync(capturedSemaphore));
            }
        }

        public void Stop()
        {
            // If the watchdog was never started, Stop returns at once without waiting.
            if (!Cancel())
                return;

            try
            {
                task.GetAwaiter().GetResult();
            }
            finally
            {
                Cleanup();
            }
        }

        public async Task StopAsync()
        {
            if (!Cancel())
                return;

            try
            {
                await task.ConfigureAwait(false);
            }
            finally
            {
                Cleanup();
            }
        }

        public void Reset()
        {
            lock (syncRoot)
            {
                if (task == null)
                    throw new InvalidOperationException("nicht gestartet");

                // Releasing only at count 0 keeps the count at most 1, so several Resets between
                // waits wake the loop once.
                if (semaphore.CurrentCount == 0)
                    semaphore.Release();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                Stop();
            }
        }

        #region Private Members

        private bool Cancel()
        {
            lock (syncRoot)
            {
                if (task == null)
                    return false;

                // A second Stop while the first is still waiting for the loop throws here.
                if (shouldStop)
                    throw new InvalidOperationException("bereits aufgerufen");

                shouldStop = true;
                if (semaphore.CurrentCount == 0)
                    semaphore.Release();

                return true;
            }
        }

        private void Cleanup()
        {
            semaphore.Dispose();

            lock (syncRoot)
            {
                semaphore = null;
                task = null;
                shouldStop = false;
            }
        }

        private async Task WatchAsync(SemaphoreSlim semaphore)
        {
            while (true)
            {
                // WaitAsync returns true when Reset or Stop released the semaphore and false on
                // timeout; only a timeout reaches the pulse call.
                if (await semaphore.WaitAsync(Interval).ConfigureAwait(false))
                {
                    // shouldStop tells a Stop release apart from a Reset release, which only
                    // restarts the wait.
                    if (shouldStop)
                        break;

                    continue;
                }

                // An exception from pulse is swallowed when the filter returns true, keeping the
                // loop alive; otherwise it faults the task and is rethrown when Stop or StopAsync
                // waits on it.
                try
                {
                    await pulse().ConfigureAwait(false);
                }
                catch (Exception ex) when (ExceptionFilters.FailFastOnOutOfMemory(ex)) { }
            }
        }

        #endregion
    }
}
