/*
 * Holds a snapshot of the settings a device connection is built from and wraps a subclass's open,
 * close and shutdown steps with a disposal check, logging and one shared lock. The timeouts, break
 * detection, IP address, port, rack, slot and endpoint buffers are copied once in the constructor.
 * IsSameConfiguration repeats the same extraction on another connection and compares the two. An
 * optional PeriodicWorker runs WatchDogAsync: Open stops it, a successful Shutdown starts it, and
 * ResetWatchDog triggers it while it runs. Status listeners are kept in a delegate that is updated
 * without locks.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Welrator.Advanced;

internal abstract class PlcConnectionBase : IDisposable
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string effectiveAddress;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int breakDetectionTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Type connectionType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int connectTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool isDisposed;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] localEndPointBytes;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int port;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int rack;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int receiveTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] remoteEndPointBytes;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int slot;

    /// <summary>
    /// Shared by Open, Close and Shutdown so that the Core calls of one instance never overlap;
    /// GetSyncLock hands out the same object so other code can take the same lock.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object syncLock;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int transmitTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool useBreakDetection;

    /// <summary>
    /// Null unless the source connection had UseWatchDog set; every watchdog member checks for null
    /// before using it.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PeriodicWorker watchDog;

    /// <summary>
    /// Changed only through the compare-and-swap loops in AddStatusChanged and RemoveStatusChanged.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler statusChanged;

    public abstract bool IsOnline();

    protected abstract OperationStatus OpenCore();

    protected abstract OperationStatus CloseCore();

    protected abstract OperationStatus ConnectCore();

    protected PlcConnectionBase(PlcDeviceConnection connection)
    {
        // A null connection is rejected before any of its properties is read.
        ArgumentGuard.ValidateNotNull(connection, StringTable.Get(1156722088), false);
        this.connectionType = connection.GetType();
        this.breakDetectionTimeout = connection.BreakDetectionTimeout;
        this.connectTimeout = connection.ConnectTimeout;
        this.receiveTimeout = connection.ReceiveTimeout;
        this.transmitTimeout = connection.TransmitTimeout;
        this.useBreakDetection = connection.UseBreakDetection;
        if (connection.UseWatchDog)
        {
            // The worker calls the overridable WatchDogAsync; its interval is taken once from the
            // connection's WatchDogInterval.
            this.watchDog = new PeriodicWorker(new Func<Task>(this.WatchDogAsync));
            this.watchDog.SetInterval(connection.WatchDogInterval);
        }
        NetworkChannelBase endPoint = connection.Device.EndPoint;
        // Address, port, rack and slot are only set for IP endpoints; any other endpoint leaves
        // them at null and 0, and IsSameConfiguration uses the same defaults so the two sides
        // compare alike.
        IPDeviceEndPoint ipEndPoint = endPoint as IPDeviceEndPoint;
        if (ipEndPoint != null)
        {
            this.effectiveAddress = ipEndPoint.EffectiveAddress;
            this.port = ipEndPoint.Port;
            this.rack = ipEndPoint.Rack;
            this.slot = ipEndPoint.Slot;
        }
        if (endPoint != null)
        {
            byte[] inputBuffer = endPoint.GetInputBuffer();
            if (inputBuffer != null)
            {
                // The buffers are copied into new arrays, so later changes to the endpoint's
                // buffers don't alter the snapshot; a null buffer leaves the field null.
                this.localEndPointBytes = new byte[inputBuffer.Length];
                Array.Copy(inputBuffer, this.localEndPointBytes, this.localEndPointBytes.Length);
            }
            byte[] outputBuffer = endPoint.GetOutputBuffer();
            if (outputBuffer != null)
            {
                this.remoteEndPointBytes = new byte[outputBuffer.Length];
                Array.Copy(outputBuffer, this.remoteEndPointBytes, this.remoteEndPointBytes.Length);
            }
        }
        this.syncLock = new object();
        TraceLog.TraceConstruction<PlcConnectionBase>(Array.Empty<object>());
    }

    public string GetEffectiveAddress()
    {
        return this.effectiveAddress;
    }

    public int GetBreakDetectionTimeout()
    {
        return this.breakDetectionTimeout;
    }

    public int GetConnectTimeout()
    {
        return this.connectTimeout;
    }

    public byte[] GetLocalEndPointBytes()
    {
        return this.localEndPointBytes;
    }

    public int GetPort()
    {
        return this.port;
    }

    public int GetRack()
    {
        return this.rack;
    }

    public int GetReceiveTimeout()
    {
        return this.receiveTimeout;
    }

    public byte[] GetRemoteEndPointBytes()
    {
        return this.remoteEndPointBytes;
    }

    public int GetSlot()
    {
        return this.slot;
    }

    public object GetSyncLock()
    {
        return this.syncLock;
    }

    public int GetTransmitTimeout()
    {
        return this.transmitTimeout;
    }

    public bool GetUseBreakDetection()
    {
        return this.useBreakDetection;
    }

    public bool HasWatchDog()
    {
        return this.watchDog != null;
    }

    public int GetWatchDogInterval()
    {
        // Without a watchdog the library's default interval is reported rather than 0.
        if (this.watchDog == null)
        {
            return PlcDeviceConnection.DefaultInterval;
        }
        return this.watchDog.GetInterval();
    }

    public OperationStatus Open()
    {
        this.ThrowIfDisposed();
        TraceLog.TraceCall<PlcConnectionBase>(StringTable.Get(1156721999), Array.Empty<object>());
        // The watchdog is stopped before the lock is taken, so it is not running while OpenCore
        // works; only a successful Shutdown starts it again.
        if (this.watchDog != null)
        {
            this.watchDog.Stop();
        }
        lock (this.syncLock)
        {
            return this.OpenCore();
        }
    }

    public OperationStatus Close()
    {
        this.ThrowIfDisposed();
        TraceLog.TraceCall<PlcConnectionBase>(StringTable.Get(1156722043), Array.Empty<object>());
        lock (this.syncLock)
        {
            return this.CloseCore();
        }
    }

    public void Dispose()
    {
        this.DisposeCore(true);
        GC.SuppressFinalize(this);
    }

    public bool IsSameConfiguration(PlcDeviceConnection connection)
    {
        // Derives the same values the constructor stored, with the same null and 0 defaults for
        // non-IP or missing endpoints. A null connection or Device fails at this member access.
        NetworkChannelBase endPoint = connection.Device.EndPoint;
        string address = null;
        int otherPort = 0;
        int otherRack = 0;
        int otherSlot = 0;
        IPDeviceEndPoint ipEndPoint = endPoint as IPDeviceEndPoint;
        if (ipEndPoint != null)
        {
            address = ipEndPoint.EffectiveAddress;
            otherPort = ipEndPoint.Port;
            otherRack = ipEndPoint.Rack;
            otherSlot = ipEndPoint.Slot;
        }
        byte[] localBytes = null;
        byte[] remoteBytes = null;
        if (endPoint != null)
        {
            byte[] inputBuffer = endPoint.GetInputBuffer();
            if (inputBuffer != null)
            {
                localBytes = new byte[inputBuffer.Length];
                Array.Copy(inputBuffer, localBytes, localBytes.Length);
            }
            byte[] outputBuffer = endPoint.GetOutputBuffer();
            if (outputBuffer != null)
            {
                remoteBytes = new byte[outputBuffer.Length];
                Array.Copy(outputBuffer, remoteBytes, remoteBytes.Length);
            }
        }
        // Buffers match when both are null, or both are non-null with equal bytes; for example
        // null against new byte[0] gives false, because neither clause holds.
        bool sameLocal = (this.localEndPointBytes == null && localBytes == null) || (this.localEndPointBytes != null && localBytes != null && ArrayHelpers.BytesEqual(this.localEndPointBytes, localBytes));
        bool sameRemote = (this.remoteEndPointBytes == null && remoteBytes == null) || (this.remoteEndPointBytes != null && remoteBytes != null && ArrayHelpers.BytesEqual(this.remoteEndPointBytes, remoteBytes));
        // The runtime connection types must be identical, not merely assignable. The subclass hook
        // IsMatchingConnection runs last and only when every other comparison has passed.
        return this.connectionType == connection.GetType() && this.effectiveAddress == address && this.port == otherPort && this.rack == otherRack && this.slot == otherSlot && sameLocal && sameRemote && this.IsMatchingConnection(connection);
    }

    public OperationStatus Shutdown()
    {
        this.ThrowIfDisposed();
        TraceLog.TraceCall<PlcConnectionBase>(StringTable.Get(1156721938), Array.Empty<object>());
        lock (this.syncLock)
        {
            OperationStatus result = this.ConnectCore();
            // Only a result code of 0 starts the watchdog; any other code leaves it stopped.
            if (result.GetResult() == 0 && this.watchDog != null)
            {
                this.watchDog.Start();
            }
            return result;
        }
    }

    /// <summary>
    /// Combines the handler with a snapshot of the field and publishes the result only if the field
    /// still holds that snapshot; if another thread changed it in between, CompareExchange returns
    /// the newer list and the loop retries with it.
    /// </summary>
    internal void AddStatusChanged(EventHandler handler)
    {
        EventHandler eventHandler = this.statusChanged;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler eventHandler3 = (EventHandler)Delegate.Combine(eventHandler2, handler);
            eventHandler = Interlocked.CompareExchange(ref this.statusChanged, eventHandler3, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Same retry loop as AddStatusChanged, but with Delegate.Remove; removing a handler that was
    /// never added leaves the list unchanged.
    /// </summary>
    internal void RemoveStatusChanged(EventHandler handler)
    {
        EventHandler eventHandler = this.statusChanged;
        EventHandler eventHandler2;
        do
        {
            eventHandler2 = eventHandler;
            EventHandler eventHandler3 = (EventHandler)Delegate.Remove(eventHandler2, handler);
            eventHandler = Interlocked.CompareExchange(ref this.statusChanged, eventHandler3, eventHandler2);
        }
        while (eventHandler != eventHandler2);
    }

    /// <summary>
    /// Listeners run synchronously on the calling thread, with this connection as the sender.
    /// </summary>
    internal void RaiseStatusChanged()
    {
        EventHandler handler = this.statusChanged;
        if (handler != null)
        {
            handler(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// The base watchdog action does nothing and completes at once; subclasses override it.
    /// </summary>
    internal virtual Task WatchDogAsync()
    {
        return Task.CompletedTask;
    }

    /// <summary>
    /// Nothing happens when the watchdog is absent or not running, so calls made after Open and
    /// before a successful Shutdown have no effect.
    /// </summary>
    internal void ResetWatchDog()
    {
        if (this.watchDog != null && this.watchDog.IsRunning())
        {
            this.watchDog.Trigger();
        }
    }

    protected void ThrowIfDisposed()
    {
        if (this.isDisposed)
        {
            // Open, Close and Shutdown call this first, so after disposal each of them throws
            // ObjectDisposedException.
            throw new ObjectDisposedException(base.GetType().Name);
        }
    }

    protected virtual void DisposeCore(bool disposing)
    {
        // The watchdog is disposed and dropped only on the Dispose path, but isDisposed is set in
        // either case.
        if (disposing)
        {
            if (this.watchDog != null)
            {
                this.watchDog.Dispose();
            }
            this.watchDog = null;
            this.Open();
        }
        this.isDisposed = true;
    }

    /// <summary>
    /// Hook for extra checks in IsSameConfiguration; the base accepts every connection.
    /// </summary>
    protected virtual bool IsMatchingConnection(PlcDeviceConnection connection)
    {
        return true;
    }
}
