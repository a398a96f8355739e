/*
 * Serves as the base for a device: it keeps one shared connection, a cache of block information
 * keyed by operand, and collections of objects, types and values, while derived classes supply the
 * protocol work through CreateConnectionCore and GetBlockCore. One lock object guards the shared
 * connection and the block cache. The device subscribes to its end point's StateChange event; when
 * the event fires or the end point is replaced, a cached connection that is neither Created nor
 * Closed is dropped, so the next shared request builds a new one.
 */
using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    public abstract class PlcDevice : IPlcDevice
    {
        protected PlcDevice()
        {
            objectLock = new object();
            blocks = new PlcBlockInfoCollection();
            objects = new PlcObjectCollection();
            types = new PlcTypeCollection();
            values = new PlcValueCollection();
            PlcTrace.TraceEnter<PlcDevice>();
        }
        protected PlcDevice(PlcDeviceEndPoint endPoint) : this()
        {
            // Unlike the parameterless constructor, this one demands an end point and starts
            // listening to its state changes at once.
            ArgumentGuard.ValidateNotNull(endPoint, nameof(endPoint), false);
            this.endPoint = endPoint;
            this.endPoint.StateChange += inEndPoint_StateChange;
            PlcTrace.TraceEnter<PlcDevice>(endPoint);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcBlockInfoCollection blocks;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcDeviceConnection connection;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcDeviceEndPoint endPoint;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string name;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcObjectCollection objects;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object objectLock;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcTypeCollection types;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcValueCollection values;
        
        public PlcDeviceEndPoint EndPoint
        {
            get => endPoint;
            set
            {
                ArgumentGuard.ValidateNotNull(value, nameof(value), false);
                // Assigning the same instance does nothing; otherwise the handler moves from the
                // old end point to the new one, so the old one's events no longer reset the
                // connection.
                if (endPoint != value)
                {
                    if (endPoint != null)
                    {
                        endPoint.StateChange -= inEndPoint_StateChange;
                    }

                    endPoint = value;

                    if (endPoint != null)
                    {
                        endPoint.StateChange += inEndPoint_StateChange;
                    }
                    OnEndPointChange();
                }
            }
        }
        public string Name
        {
            get => name;
            set => name = value;
        }
        public PlcObjectCollection Objects => objects;
        public PlcTypeCollection Types => types;
        public PlcValueCollection Values => values;

        public PlcBlockInfoCollection Blocks => blocks;

        public abstract IPlcDeviceInfo GetInfo();

        public PlcDeviceConnection CreateConnection()
        {
            PlcTrace.TraceEnterNamed<PlcDevice>("Create");
            // Passes true, so this overload always builds a fresh connection and makes it the
            // shared one.
            return CreateConnection(true);
        }
        public PlcDeviceConnection CreateConnection(bool createNew)
        {
            PlcTrace.TraceEnterNamed<PlcDevice>("Create");
            lock (objectLock)
            {
                // The cached connection is reused only when false is passed and it exists, is not
                // closed and has not faulted; a Faulted connection is replaced even with createNew
                // false.
                createNew = createNew || connection is null || connection.IsClosedState() || connection.State == PlcDeviceConnectionState.Faulted;
                if (createNew)
                {
                    connection = CreateConnectionCore();
                }

                return connection;
            }
        }
        protected abstract PlcDeviceConnection CreateConnectionCore();

        public PlcBlockInfo GetBlock(PlcOperand operand)
        {
            ArgumentGuard.ValidateNotNull(operand, nameof(operand), false);

            PlcBlockInfo block = null;
            lock (objectLock)
            {
                // A cached block is refreshed in place and returned; an unknown operand is fetched
                // once through GetBlockCore and then cached for later calls.
                if (blocks.Contains(operand))
                {
                    block = blocks[operand];
                    block.Refresh();
                }
                else
                {
                    block = GetBlockCore(operand);
                    blocks.Add(block);
                }
            }
            return block;
        }
        public PlcBlockInfo[] GetBlocks()
        {
            return GetBlocksCore();
        }
        internal virtual PlcBlockInfo[] GetBlocksCore()
        {
            lock (objectLock)
            {
                // Copies under the lock, so callers get a snapshot that later GetBlock or
                // AddBlocks calls do not change.
                return System.Linq.Enumerable.ToArray(blocks);
            }
        }
        /// <summary>
        /// A block whose operand is already held is skipped, so the first one for an operand stays.
        /// </summary>
        internal void AddBlocks(System.Collections.Generic.IEnumerable<PlcBlockInfo> blocks)
        {
            lock (objectLock)
                foreach (PlcBlockInfo block in blocks)
                    if (!this.blocks.Contains(block.Operand))
                        this.blocks.Add(block);
        }
        protected abstract PlcBlockInfo GetBlockCore(PlcOperand operand);

        /// <summary>
        /// For a type named MyDevice: no name and no end point gives "MyDevice"; the name "Line1"
        /// gives "Line1 (MyDevice)"; with an end point its text is added, as in "Line1 (MyDevice,
        /// end point text)".
        /// </summary>
        public override string ToString()
        {
            string inName = name;
            string inType = GetType().Name;
            if (endPoint == null)
            {
                if (string.IsNullOrEmpty(inName))
                {
                    return inType;
                }
                return string.Format("{0} ({1})", inName, inType);
            }
            else
            {
                if (string.IsNullOrEmpty(inName))
                {
                    return string.Format("{0} ({1})", inType, endPoint);
                }
                return string.Format("{0} ({1}, {2})", inName, inType, endPoint);
            }
        }
        private void OnEndPointChange()
        {
            lock (objectLock)
            {
                if (connection != null)
                {
                    // Created or Closed connections stay cached. Any other state drops the
                    // reference, and because CreateConnection treats null as a reason to build
                    // anew, the next call creates a connection.
                    if (connection.State != PlcDeviceConnectionState.Created && connection.State != PlcDeviceConnectionState.Closed)
                    {
                        connection = null;
                    }
                }
            }
        }
        private void inEndPoint_StateChange(object sender, EventArgs e)
        {
            OnEndPointChange();
        }
    }
}
