/*
 * Provides the base for a native PLC device: it owns the endpoint, caches one connection and keeps
 * a cache of address bindings. A single lock object guards the cached connection and the block
 * collection. The device subscribes to the endpoint's EndPointChanged event, and when the endpoint
 * changes it drops a connection that is still open so the next call that allows reuse builds a
 * fresh one. Derived classes supply the actual connection and block objects through
 * CreateConnectionCore and GetBlockCore.
 */
using System;
using System.Linq;

namespace Welrator.Advanced
{
    internal abstract class PlcDevice : NativeDevice
    {
        private PlcBlockCollection blocks;
        private PlcDeviceConnection connection;
        private NativeDeviceEndPoint endPoint;
        private string name;
        private SymbolCollection objects;
        /// <summary>
        /// Guards connection and blocks across CreateConnection, GetBlock, GetBlocks and
        /// HandleEndPointChanged.
        /// </summary>
        private object syncRoot;
        private NamedItemCollection types;
        private ItemCollection values;

        protected PlcDevice()
        {
            syncRoot = new object();
            blocks = new PlcBlockCollection();
            objects = new SymbolCollection();
            types = new NamedItemCollection();
            values = new ItemCollection();

            Log.Enter<PlcDevice>(Array.Empty<object>());
        }

        protected PlcDevice(NativeDeviceEndPoint endPoint)
            : this()
        {
            Guard.VerifyArgumentNotNull(endPoint, "endPoint", false);
            this.endPoint = endPoint;
            this.endPoint.EndPointChanged += HandleEndPointChanged;
            Log.Enter<PlcDevice>(new object[] { endPoint });
        }

        public NativeDeviceEndPoint EndPoint
        {
            get { return endPoint; }
            set
            {
                Guard.VerifyArgumentNotNull(value, "value", false);
                // Reference comparison, so assigning the same endpoint instance does nothing. The
                // old endpoint is unsubscribed before the swap so it no longer reaches this
                // device.
                if (endPoint != value)
                {
                    if (endPoint != null) { endPoint.EndPointChanged -= HandleEndPointChanged; }
                    endPoint = value;
                    if (endPoint != null) { endPoint.EndPointChanged += HandleEndPointChanged; }
                    // Called directly because replacing the endpoint raises no event from the new
                    // endpoint.
                    HandleEndPointChanged();
                }
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public SymbolCollection Objects
        {
            get { return objects; }
        }

        public NamedItemCollection Types
        {
            get { return types; }
        }

        public ItemCollection Values
        {
            get { return values; }
        }

        public PlcBlockCollection Blocks
        {
            get { return blocks; }
        }

        public PlcDeviceConnection CreateConnection()
        {
            Log.DebugCallWithArgs<PlcDevice>(ResourceStrings2.GetString(-1955384395), Array.Empty<object>());
            // Passes true, so this overload always builds a new connection and replaces the cached
            // one.
            return CreateConnection(true);
        }

        public PlcDeviceConnection CreateConnection(bool createNew)
        {
            Log.DebugCallWithArgs<PlcDevice>(ResourceStrings2.GetString(-1955384395), Array.Empty<object>());
            lock (syncRoot)
            {
                // Reuse happens only when a cached connection exists, is not disposed and is not
                // Broken. For example, a call with false and a healthy cached connection returns
                // that same object, while a Broken one is replaced.
                createNew = createNew || connection == null || connection.IsDisposed || connection.State == ConnectionState.Broken;

                if (createNew)
                {
                    connection = CreateConnectionCore();
                }

                return connection;
            }
        }

        public abstract NativeDeviceInfo GetInfo();

        public DeviceAddressBinding GetBlock(OperandName operand)
        {
            Guard.VerifyArgumentNotNull(operand, "operand", false);
            DeviceAddressBinding realBlock = null;
            lock (syncRoot)
            {
                // A cached binding is reset and returned instead of being rebuilt, so repeated
                // calls with the same operand share one object.
                if (blocks.Contains(operand))
                {
                    realBlock = blocks[operand];
                    realBlock.Reset();
                }
                else
                {
                    // Built outside the cache check by the derived class, then stored so later
                    // calls for this operand take the branch above.
                    realBlock = GetBlockCore(operand);
                    blocks.Add(realBlock);
                }
            }

            return realBlock;
        }

        public DeviceAddressBinding[] GetBlocks()
        {
            // Copies the bindings under the lock, so callers get a snapshot that later GetBlock
            // calls do not alter.
            lock (syncRoot) { return blocks.ToArray(); }
        }

        protected abstract PlcDeviceConnection CreateConnectionCore();

        protected abstract DeviceAddressBinding GetBlockCore(OperandName operand);

        public override string ToString()
        {
            string deviceName = name;
            string typeName = GetType().Name;

            // Produces "Name [Type] to endpoint" in full, and omits the name part or the endpoint
            // part when either is missing.
            if (endPoint == null)
            {
                if (string.IsNullOrEmpty(deviceName)) { return typeName; }
                return string.Format("{0} [{1}]", deviceName, typeName);
            }

            if (string.IsNullOrEmpty(deviceName)) { return string.Format("{0} to {1}", typeName, endPoint); }
            return string.Format("{0} [{1}] to {2}", deviceName, typeName, endPoint);
        }

        private void HandleEndPointChanged()
        {
            lock (syncRoot)
            {
                // Only a connection that is neither Closed nor Disposed is forgotten. The dropped
                // object is not closed here; it just stops being returned by CreateConnection.
                if (connection != null && connection.State != ConnectionState.Closed && connection.State != ConnectionState.Disposed)
                {
                    connection = null;
                }
            }
        }

        private void HandleEndPointChanged(object sender, EventArgs e)
        {
            HandleEndPointChanged();
        }
    }
}
