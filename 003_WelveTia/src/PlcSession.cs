/*
 * Holds the connection's synchronization lock for the lifetime of a scoped read, keeping every
 * status object of the request in initialization mode until disposal. The constructor enters the
 * lock and calls BeginInit on each status; Dispose calls EndInit, re-evaluates the statuses of
 * nodes and their descendants, types, values and the connection, releases the lock, then runs the
 * value invokers. Because Monitor locks belong to a thread, Dispose must run on the thread that
 * created the session.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using WelveTia.Advanced;

sealed class PlcSession : IDisposable {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcReadRequest request;

    public PlcSession(PlcDeviceConnection connection) : this(new PlcReadRequest(connection)) { }

    public PlcSession(PlcDeviceConnection connection, IEnumerable<PlcDataNode> nodes) : this(new PlcReadRequest(connection, nodes)) { }
    public PlcSession(PlcDeviceConnection connection, params PlcDataNode[] nodes) : this(new PlcReadRequest(connection, nodes)) { }

    public PlcSession(PlcDeviceConnection connection, IEnumerable<PlcType> types) : this(new PlcReadRequest(connection, types)) { }
    public PlcSession(PlcDeviceConnection connection, params PlcType[] types) : this(new PlcReadRequest(connection, types)) { }

    public PlcSession(PlcDeviceConnection connection, IEnumerable<IPlcValue> values) : this(new PlcReadRequest(connection, values)) { }
    public PlcSession(PlcDeviceConnection connection, params IPlcValue[] values) : this(new PlcReadRequest(connection, values)) { }

    private PlcSession(PlcReadRequest request) {
        ArgumentGuard.ValidateNotNull(request, StringResolver.GetString(1596908593), false);

        this.request = request;

        // The lock is entered before BeginInit so no other holder of the sync root sees statuses
        // mid-initialization; if BeginInit throws, the catch releases it, because no Dispose will
        // follow a failed constructor.
        Monitor.Enter(this.request.GetConnection().GetSyncRoot());
        try {
            this.BeginInitialization();
        }
        catch {
            Monitor.Exit(this.request.GetConnection().GetSyncRoot());
            this.request = null;
            throw;
        }
    }

    ~PlcSession() {
        // With disposing false nothing runs, so the lock and the pending EndInit calls are handled
        // only by Dispose.
        ReleaseResources(false);
    }

    public void Dispose() {
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    protected void ReleaseResources(bool disposing) {
        // Clearing request below makes a second Dispose do nothing instead of exiting the lock
        // twice.
        if (disposing && this.request != null) {
            try {
                this.EndInitialization();
            }
            finally {
                Monitor.Exit(this.request.GetConnection().GetSyncRoot());
                // Values are copied to an array before request is cleared, and InvokeAll runs
                // after Monitor.Exit, so invoked code executes without the connection lock held;
                // this still happens when EndInitialization throws.
                IPlcValue[] values = this.request.GetValues().ToArray();
                this.request = null;
                PlcValueInvoker.InvokeAll(values);
            }
        }
    }

    private void BeginInitialization() {
        foreach (ISupportInitialize i in this.request.GetStatuses()) {
            i.BeginInit();
        }
    }

    /// <summary>
    /// All statuses leave initialization before any evaluation starts, and the connection is
    /// evaluated last, after its types and values.
    /// </summary>
    private void EndInitialization() {
        foreach (ISupportInitialize i in this.request.GetStatuses()) {
            i.EndInit();
        }

        foreach (var dataNode in this.request.GetNodes()) {
            foreach (var valuePart in dataNode.EnumerateDescendants()) {
                PlcNotifications.EvaluateStatusCore(valuePart);
            }
        }

        var s = this.request.GetConnection();

        foreach (var plcType in this.request.GetTypes()) {
            PlcNotifications.EvaluateStatusCore(s.GetStatus(plcType));
        }

        foreach (var plcValue in this.request.GetValues()) {
            PlcNotifications.EvaluateStatusCore(plcValue);
        }

        PlcNotifications.EvaluateStatusCore(s);
    }
}
