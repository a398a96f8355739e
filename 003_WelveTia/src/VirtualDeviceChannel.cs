using System;
using System.Collections.Generic;
using WelveTia.Advanced;

/// <summary>
/// Provides the <see cref="PlcDeviceConnectionChannel"/> implementation for a virtual device.
/// The values written are kept in memory per address.
/// </summary>
internal sealed class VirtualDeviceChannel : PlcDeviceConnectionChannel
{
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Int32 configuration;
    [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
    private Dictionary<PlcAddress, Object> connection;

    /// <summary>
    /// Initializes a new instance of the <see cref="VirtualDeviceChannel"/> class by specifying the 
    /// virtual device connection object.
    /// </summary>
    public VirtualDeviceChannel(VirtualDeviceConnection connection)
        : base(connection)
    {
        // The configuration is a hash of the VirtualDevice. If the device is not a VirtualDevice,
        // the configuration stays 0.
        if (connection.Device is VirtualDevice device) this.configuration = device.GetHashCode();
    }

    /// <inheritdoc/>
    public override Boolean IsConnected
    {
        get
        {
            this.DenyIfIsDisposed();

            // The channel counts as connected once OpenCore has created the store, and stops
            // counting as connected only after Dispose clears it. CloseCore only empties the
            // store.
            return this.connection != null;
        }
    }

    /// <inheritdoc/>
    protected override PlcStatus CloseCore() =>
        this.DoCommon(cnn => { cnn.Clear(); return PlcStatusCode.NoError; });

    /// <inheritdoc/>
    protected override PlcStatus ConnectCore() =>
        this.DoCommon(cnn => PlcStatusCode.NoError);

    /// <inheritdoc/>
    protected override void Dispose(Boolean disposing)
    {
        base.Dispose(disposing);

        if (disposing) this.connection = null;
    }

    /// <inheritdoc/>
    protected override Boolean HasConfigurationOfCore(PlcDeviceConnection connection)
    {
        if (base.HasConfigurationOfCore(connection))
        {
            if (connection.Device is VirtualDevice device)
            {
                // A matching hash code is taken as the same device configuration, and a connection
                // whose device is not a VirtualDevice never matches.
                return this.configuration == device.GetHashCode();
            }
        }

        return false;
    }

    /// <inheritdoc/>
    protected override PlcStatus OpenCore()
    {
        // The store is created only once, so the values written survive a Close followed by an
        // Open only if Close did not clear them; CloseCore does clear them.
        if (this.connection == null) this.connection = new Dictionary<PlcAddress, Object>();

        return this.DoCommon(cnn => PlcStatusCode.NoError);
    }

    private PlcStatus DoCommon(Func<Dictionary<PlcAddress, Object>, PlcStatusCode> func)
    {
        var status = new PlcStatus();

        status.SetCode(PlcStatusCode.NoError);

        Exception exception = null;

        int connectionId = 0;

        try
        {
            lock (this.SyncRoot)
            {
                // If the store is missing, which happens before Open or after Dispose, the result
                // is a General status and func is not run.
                if (this.connection == null) status.SetCode(PlcStatusCode.General);
                else status.SetCode(func.Invoke(this.connection));

                // Success is normalized to NoError so that callers only have to check for one
                // success code.
                if (status.Code == PlcStatusCode.Success) status.SetCode(PlcStatusCode.NoError);
            }
        }
        catch (Exception ex)
        {
            status.SetCode(PlcStatusCode.General);

            exception = ex;
        }
        finally
        {
            status.SetInnerException(exception);
        }

        return status;
    }

    internal PlcStatus ReadArray<T>(PlcAddress address, Int32 length, out T[] value)
    {
        DenyIfIsDisposed();

        object value00 = null;

        var status = this.DoCommon(cnn =>
        {
            cnn.TryGetValue(address, out value00);

            return PlcStatusCode.NoError;
        });

        // A missing value, or a value stored under a different element type, gives a new zeroed
        // array of the requested length instead.
        value = value00 as T[] ?? new T[length];

        return status;
    }

    internal PlcStatus ReadObject<T>(PlcAddress address, out T value, T defaultValue)
        where T : class
    {
        DenyIfIsDisposed();

        object value00 = null;

        var status = this.DoCommon(cnn =>
        {
            cnn.TryGetValue(address, out value00);

            return PlcStatusCode.NoError;
        });

        // A missing value, or a value of a different type, gives defaultValue.
        value = (value00 as T) ?? defaultValue;

        return status;
    }

    internal PlcStatus WriteArray<T>(PlcAddress address, T[] value)
    {
        DenyIfIsDisposed();

        return this.DoCommon(cnn => 
        {
            // The array reference is stored as given, without a copy, so later changes the caller
            // makes to it show up in reads.
            if (cnn.ContainsKey(address)) cnn[address] = value;
            else cnn.Add(address, value);

            return PlcStatusCode.NoError;
        });
    }

    internal PlcStatus WriteValue<T>(PlcAddress address, T value)
    {
        DenyIfIsDisposed();

        return this.DoCommon(cnn =>
        {
            // A later write to the same address replaces the earlier value, whatever its type.
            if (cnn.ContainsKey(address)) cnn[address] = value;
            else cnn.Add(address, value);

            return PlcStatusCode.NoError;
        });
    }
}
