/*
 * Holds a device connection's SyncRoot monitor for the lifetime of a session and brackets a set of
 * status objects between BeginInit and EndInit. Each public constructor wraps its arguments in a
 * StatusSource and hands it to the private constructor. That constructor enters the monitor and
 * calls BeginInit on every status. Dispose calls EndInit on them and then checks elements, types,
 * references and the connection for failures. It always exits the monitor and passes the
 * references to ActionInvoker. Because Monitor ownership belongs to a thread, Dispose must run on
 * the thread that constructed the session.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using WelveTia.Advanced;

namespace PlcAccess
{
    internal sealed class PlcSession : IDisposable
    {
        /// <summary>
        /// Set only by the constructor; null after a failed construction or after Dispose, meaning
        /// the monitor is no longer held.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private StatusSource source;

        public PlcSession(PlcDeviceConnection connection)
            : this(new StatusSource(connection))
        {
        }

        public PlcSession(PlcDeviceConnection connection,
                  IEnumerable<DataNode> nodes)
            : this(new StatusSource(connection, nodes))
        {
        }

        public PlcSession(PlcDeviceConnection connection, params DataNode[] nodes)
            : this(new StatusSource(connection, nodes))
        {
        }

        public PlcSession(PlcDeviceConnection connection,
                  IEnumerable<PlcType> types)
            : this(new StatusSource(connection, types))
        {
        }

        public PlcSession(PlcDeviceConnection connection,
                  params PlcType[] types)
            : this(new StatusSource(connection, types))
        {
        }

        public PlcSession(PlcDeviceConnection connection,
                  IEnumerable<IPlcValue> values)
            : this(new StatusSource(connection, values))
        {
        }

        public PlcSession(PlcDeviceConnection connection,
                  params IPlcValue[] values)
            : this(new StatusSource(connection, values))
        {
        }

        /// <summary>
        /// All public constructors end here, so every session enters the monitor exactly once.
        /// </summary>
        private PlcSession(StatusSource source)
        {
            Guard2.EnsureNotNull(source, StringResources.GetString(-1445224273), false);

            this.source = source;
            // The lock is taken before BeginInitialize so code that locks the same SyncRoot cannot
            // interleave with the initialization bracket.
            System.Threading.Monitor.Enter(this.source
                .GetConnection().SyncRoot);
            try
            {
                BeginInitialize();
            }
            catch
            {
                // On failure the lock is released and source cleared, so a later Dispose does
                // nothing, and the original exception propagates.
                System.Threading.Monitor.Exit(this.source
                    .GetConnection().SyncRoot);
                this.source = null;
                throw;
            }
        }

        /// <summary>
        /// With disposing false, ReleaseResources skips all work, so only Dispose exits the
        /// monitor.
        /// </summary>
        ~PlcSession()
        {
            ReleaseResources(false);
        }

        public void Dispose()
        {
            ReleaseResources(true);
            GC.SuppressFinalize(this);
        }

        protected void ReleaseResources(bool disposing)
        {
            // The null check makes a second Dispose a no-op.
            if (disposing && source != null)
            {
                try
                {
                    // The finally block runs even when a failure check throws, so the monitor is
                    // always exited.
                    EndInitialize();
                }
                finally
                {
                    System.Threading.Monitor.Exit(source
                        .GetConnection()
                        .SyncRoot);
                    // The references are copied before source is cleared, and ActionInvoker runs
                    // on them only after the lock has been released.
                    var values =
                        source.GetReferences().ToArray();
                    source = null;
                    ActionInvoker.InvokeAll(values);
                }
            }
        }

        private void BeginInitialize()
        {
            foreach (var initializable in
                source.GetStatuses())
            {
                initializable.BeginInit();
            }
        }

        /// <summary>
        /// All statuses are ended before any failure check. After that, the first ThrowOnFailure
        /// call that throws skips every remaining check.
        /// </summary>
        private void EndInitialize()
        {
            foreach (var initializable in
                source.GetStatuses())
            {
                initializable.EndInit();
            }

            foreach (var element in
                source.GetElements())
            {
                // Each child returned by C() on every element is checked.
                foreach (var child in
                    element.C())
                {
                    PlcConnectionEvents.ThrowOnFailure(child);
                }
            }

            {
                PlcDeviceConnection connection =
                    source.GetConnection();
                foreach (var type in
                    source.GetTypes())
                {
                    // The connection reports a status for each type, and each status is checked in
                    // turn.
                    PlcConnectionEvents.ThrowOnFailure(connection.GetStatus(
                             type));
                }

                foreach (var value in
                    source.GetReferences())
                {
                    PlcConnectionEvents.ThrowOnFailure(value);
                }

                // The connection itself is checked last, after every element, type and reference.
                PlcConnectionEvents.ThrowOnFailure(connection);
            }
        }
    }
}
