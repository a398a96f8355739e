/*
 * Holds the settings of one device connection and runs its lifecycle, leaving the protocol work to
 * DoConnect, DoDisconnect and DoReset. The constructor snapshots timeouts, break-detection
 * settings, the IP endpoint's address, port, rack and slot, and copies of the endpoint payload and
 * trailer; IsSameConnection later compares a candidate against that snapshot. Connect, Disconnect
 * and Reset check disposal and run their Do method under syncLock. An optional BackgroundPoller
 * runs WatchDogAsync; it starts after a successful connect and stops before a disconnect.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using WelveTia.Advanced;

namespace PlcAccess;

internal abstract class DeviceConnectionBase : IDisposable
{
    /// <summary>
    /// address, port, rack and slot stay null or 0 unless the endpoint is an IPDeviceEndPoint;
    /// IsSameConnection uses the same defaults, so two non-IP endpoints match on these fields.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private string address;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int breakDetectionTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private Type connectionType;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int connectTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool disposed;

    /// <summary>
    /// Copy of the endpoint payload, or null when there is none; remoteBytes holds the trailer in
    /// the same way.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] routeBytes;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int port;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int rack;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int receiveTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private byte[] remoteBytes;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int slot;

    /// <summary>
    /// Serializes the three Do methods; GetSyncLock hands out this same object, so callers can lock
    /// on it too.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private object syncLock;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private int transmitTimeout;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private bool useBreakDetection;

    /// <summary>
    /// Null when the connection did not ask for a watchdog, and again after ReleaseResources, which
    /// is why every use goes through ?.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BackgroundPoller watchDog;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private EventHandler changed;

    public abstract bool IsConnected();

    protected abstract PlcStatus DoDisconnect();

    protected abstract PlcStatus DoReset();

    protected abstract PlcStatus DoConnect();

    protected DeviceConnectionBase(PlcDeviceConnection connection)
    {
        Guard2.EnsureNotNull(connection, StringResources.GetString(-1445220103), false);
        connectionType = connection.GetType();
        breakDetectionTimeout = connection.BreakDetectionTimeout;
        connectTimeout = connection.ConnectTimeout;
        receiveTimeout = connection.ReceiveTimeout;
        transmitTimeout = connection.TransmitTimeout;
        useBreakDetection = connection.UseBreakDetection;
        if (connection.UseWatchDog)
        {
            watchDog = new BackgroundPoller(WatchDogAsync);
            watchDog.SetInterval(connection.WatchDogInterval);
        }
        PacketBase device = connection.Device.EndPoint;
        if (device is IPDeviceEndPoint iPDeviceEndPoint)
        {
            address = iPDeviceEndPoint.EffectiveAddress;
            port = iPDeviceEndPoint.Port;
            rack = iPDeviceEndPoint.Rack;
            slot = iPDeviceEndPoint.Slot;
        }
        if (device != null)
        {
            byte[] array = device.GetPayload();
            if (array != null)
            {
                // Copied into a new array so this object keeps its own bytes.
                routeBytes = new byte[array.Length];
                Array.Copy(array, routeBytes, routeBytes.Length);
            }
            byte[] array2 = device.GetTrailer();
            if (array2 != null)
            {
                remoteBytes = new byte[array2.Length];
                Array.Copy(array2, remoteBytes, remoteBytes.Length);
            }
        }
        syncLock = new object();
        Logger.LogCreated<DeviceConnectionBase>();
    }

    public string GetAddress()
    {
        return address;
    }

    public int GetBreakDetectionTimeout()
    {
        return breakDetectionTimeout;
    }

    public int GetConnectTimeout()
    {
        return connectTimeout;
    }

    /// <summary>
    /// Returns the stored array itself, so a caller that changes it also changes what
    /// IsSameConnection compares.
    /// </summary>
    public byte[] GetRouteBytes()
    {
        return routeBytes;
    }

    public int GetPort()
    {
        return port;
    }

    public int GetRack()
    {
        return rack;
    }

    public int GetReceiveTimeout()
    {
        return receiveTimeout;
    }

    public byte[] GetRemoteBytes()
    {
        return remoteBytes;
    }

    public int GetSlot()
    {
        return slot;
    }

    public object GetSyncLock()
    {
        return syncLock;
    }

    public int GetTransmitTimeout()
    {
        return transmitTimeout;
    }

    public bool GetUseBreakDetection()
    {
        return useBreakDetection;
    }

    public bool HasWatchDog()
    {
        return watchDog != null;
    }

    public int GetWatchDogInterval()
    {
        // Falls back to PlcDeviceConnection.DefaultInterval when there is no watchdog.
        return watchDog?.GetInterval() ?? PlcDeviceConnection.DefaultInterval;
    }

    public PlcStatus Disconnect()
    {
        ThrowIfDisposed();
        Logger.LogDebugFormat<DeviceConnectionBase>(StringResources.GetString(-1445216354));
        // The watchdog is stopped before the lock is taken, so it is halted before DoDisconnect
        // runs.
        watchDog?.Stop();
        lock (syncLock)
        {
            return DoDisconnect();
        }
    }

    /// <summary>
    /// Unlike Connect and Disconnect, Reset leaves the watchdog as it is.
    /// </summary>
    public PlcStatus Reset()
    {
        ThrowIfDisposed();
        Logger.LogDebugFormat<DeviceConnectionBase>(StringResources.GetString(-1445216350));
        lock (syncLock)
        {
            return DoReset();
        }
    }

    public void Dispose()
    {
        ReleaseResources(disposing: true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Derives the candidate's endpoint values exactly as the constructor does. It then requires
    /// the same runtime type, equal address, port, rack and slot, equal payload and trailer bytes,
    /// and agreement from IsCompatible. Two null arrays count as equal without calling
    /// ByteArrayComparer. Example: same address, port, rack and slot but a different trailer gives
    /// false.
    /// </summary>
    public bool IsSameConnection(PlcDeviceConnection connection)
    {
        string text = null;
        int num = 0;
        int num2 = 0;
        int num3 = 0;
        if (connection.Device.EndPoint is IPDeviceEndPoint iPDeviceEndPoint)
        {
            text = iPDeviceEndPoint.EffectiveAddress;
            num = iPDeviceEndPoint.Port;
            num2 = iPDeviceEndPoint.Rack;
            num3 = iPDeviceEndPoint.Slot;
        }
        byte[] array = null;
        byte[] array2 = null;
        PacketBase endPoint = connection.Device.EndPoint;
        if (endPoint != null)
        {
            byte[] array3 = endPoint.GetPayload();
            if (array3 != null)
            {
                array = new byte[array3.Length];
                Array.Copy(array3, array, array.Length);
            }
            byte[] array4 = endPoint.GetTrailer();
            if (array4 != null)
            {
                array2 = new byte[array4.Length];
                Array.Copy(array4, array2, array2.Length);
            }
        }
        bool num4 = (routeBytes == null && array == null) || ByteArrayComparer.AreEqual(routeBytes, array);
        bool flag = (remoteBytes == null && array2 == null) || ByteArrayComparer.AreEqual(remoteBytes, array2);
        return connectionType == connection.GetType() && address == text && port == num && rack == num2 && slot == num3 && num4 && flag && IsCompatible(connection);
    }

    public PlcStatus Connect()
    {
        ThrowIfDisposed();
        Logger.LogDebugFormat<DeviceConnectionBase>(StringResources.GetString(-1445216336));
        lock (syncLock)
        {
            PlcStatus result = DoConnect();
            // The watchdog starts only when DoConnect returns code 0; a failed connect leaves it
            // stopped.
            if (result.GetCode() == 0)
            {
                watchDog?.Start();
            }
            return result;
        }
    }

    /// <summary>
    /// Combines the handler with a snapshot of changed and publishes the result only if the field
    /// still holds that snapshot. It retries when another thread changed the field in between, so
    /// no concurrent add or remove is lost.
    /// </summary>
    internal void AddChangedHandler(EventHandler handler)
    {
        EventHandler eventHandler = changed;
        EventHandler value;
        do
        {
            value = eventHandler;
            EventHandler value2 = (EventHandler)Delegate.Combine(value, handler);
            eventHandler = Interlocked.CompareExchange(ref changed, value2, value);
        }
        while (eventHandler != value);
    }

    /// <summary>
    /// Same retry loop with Delegate.Remove; removing a handler that is not registered leaves the
    /// list unchanged.
    /// </summary>
    internal void RemoveChangedHandler(EventHandler handler)
    {
        EventHandler eventHandler = changed;
        EventHandler value;
        do
        {
            value = eventHandler;
            EventHandler value2 = (EventHandler)Delegate.Remove(value, handler);
            eventHandler = Interlocked.CompareExchange(ref changed, value2, value);
        }
        while (eventHandler != value);
    }

    internal void RaiseChanged()
    {
        // changed is read once, so this call invokes that immutable list even if handlers change
        // meanwhile, and nothing happens when none are registered.
        changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Callback handed to the BackgroundPoller in the constructor; the base does nothing, so
    /// derived classes override it to supply watchdog work.
    /// </summary>
    internal virtual Task WatchDogAsync()
    {
        return Task.CompletedTask;
    }

    internal void RefreshWatchDog()
    {
        // Signals the poller only while it is running; without a watchdog this does nothing.
        if (watchDog?.IsRunning() == true)
        {
            watchDog?.Signal();
        }
    }

    protected void ThrowIfDisposed()
    {
        if (disposed)
        {
            throw new ObjectDisposedException(GetType().Name);
        }
    }

    /// <summary>
    /// The watchdog is disposed and cleared first, so Disconnect below skips its Stop call.
    /// disposed is set only afterwards because Disconnect calls ThrowIfDisposed and would throw if
    /// the flag were already true.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (disposing && !disposed)
        {
            watchDog?.Dispose();
            watchDog = null;
            Disconnect();
        }
        disposed = true;
    }

    /// <summary>
    /// Hook for derived classes to add rules to IsSameConnection; the base accepts any connection
    /// that passed the field checks.
    /// </summary>
    protected virtual bool IsCompatible(PlcDeviceConnection connection)
    {
        return true;
    }
}
