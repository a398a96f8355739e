/*
 * Forms the base for a controller device that holds an end point, a name and collections of
 * blocks, objects, types and values. Connections and block accessors are built by subclasses.
 * CreateConnection caches the last connection, and a change to the end point drops that cache so
 * the next request builds anew. Block lookups and additions share syncRoot with the cache reset,
 * and the block collection keeps one accessor per operand.
 */
using System;
using System.Linq;
using PlcAccess;

namespace WelveTia.Advanced
{
    internal abstract class PlcDevice : IDevice
    {
        /// <summary>
        /// All collections and the lock object are created here, so they are never null; the
        /// end-point constructor chains to this one first.
        /// </summary>
        protected PlcDevice()
        {
            syncRoot = new object();
            blocks = new PlcOperandCollection();
            objects = new PlcObjectCollection();
            types = new PlcTypeCollection();
            values = new ItemCollection();

            Logger.LogMethod<PlcDevice>(Array.Empty<object>());
        }

        protected PlcDevice(PacketBase endPoint) : this()
        {
            Guard2.EnsureNotNull(endPoint, StringResources.GetString(-1445216488), false);

            this.endPoint = endPoint;
            // Subscribing means a change reported by the end point object itself also drops the
            // cached connection.
            this.endPoint.AddChanged(new EventHandler(HandleEndPointChanged));

            Logger.LogMethod<PlcDevice>(new object[] { endPoint });
        }

        private PlcOperandCollection blocks;
        private PlcDeviceConnection connection;
        private PacketBase endPoint;
        private string name;
        private PlcObjectCollection objects;
        private object syncRoot;
        private PlcTypeCollection types;
        private ItemCollection values;

        public PacketBase EndPoint
        {
            get { return endPoint; }
            set
            {
                Guard2.EnsureNotNull(value, StringResources.GetString(-1445218812), false);

                // Assigning the same instance does nothing. The removal uses a new delegate to the
                // same method and instance, which compares equal to the one that was added.
                if (endPoint != value)
                {
                    if (endPoint != null)
                        endPoint.RemoveChanged(new EventHandler(HandleEndPointChanged));

                    endPoint = value;

                    if (endPoint != null)
                        endPoint.AddChanged(new EventHandler(HandleEndPointChanged));

                    // This is called directly because swapping the instance raises no event on
                    // either end point.
                    HandleEndPointChanged();
                }
            }
        }

        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        public PlcObjectCollection Objects
        {
            get { return objects; }
        }

        public PlcTypeCollection Types
        {
            get { return types; }
        }

        public ItemCollection Values
        {
            get { return values; }
        }

        public PlcOperandCollection Blocks
        {
            get { return blocks; }
        }

        public abstract DeviceInfo GetInfo();

        public PlcDeviceConnection CreateConnection()
        {
            Logger.LogDebugFormat<PlcDevice>(StringResources.GetString(-1445216471), Array.Empty<object>());
            // Passing true means this overload always builds a new connection and replaces the
            // cached one.
            return CreateConnection(true);
        }

        public PlcDeviceConnection CreateConnection(bool createNew)
        {
            Logger.LogDebugFormat<PlcDevice>(StringResources.GetString(-1445216471), Array.Empty<object>());

            // The cache is reused only when the caller allows it and the cached connection exists
            // and is not disposed; for example, createNew false with a disposed connection still
            // builds a new one.
            lock (syncRoot)
            {
                createNew = createNew || connection == null || connection.IsDisposed || connection.State == ConnectionState.Disposed;

                if (createNew)
                    connection = CreateConnectionCore();

                return connection;
            }
        }

        protected abstract PlcDeviceConnection CreateConnectionCore();

        public OperandAccessor GetBlock(PlcOperand operand)
        {
            Guard2.EnsureNotNull(operand, StringResources.GetString(-1445219908), false);

            OperandAccessor block;

            lock (syncRoot)
            {
                // A known operand returns the stored accessor after Refresh; an unknown one is
                // built by GetBlockCore and stored, so later calls reuse it.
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

        protected abstract OperandAccessor GetBlockCore(PlcOperand operand);

        public OperandAccessor[] GetBlocks()
        {
            return GetBlocksCore();
        }

        internal virtual OperandAccessor[] GetBlocksCore()
        {
            // The array is copied under the lock, so callers can enumerate it while other threads
            // add blocks.
            lock (syncRoot)
                return blocks.ToArray();
        }

        internal void AddBlocks(System.Collections.Generic.IEnumerable<OperandAccessor> blocks)
        {
            // The parameter shadows the field, hence this.blocks. A block whose operand is already
            // stored is skipped, so the first accessor for an operand wins.
            lock (syncRoot)
                foreach (OperandAccessor block in blocks)
                    if (!this.blocks.Contains(block.GetOperand()))
                        this.blocks.Add(block);
        }

        public override string ToString()
        {
            string e_name = name;
            string typeName = GetType().Name;

            // There are four shapes: name with end point, end point only, name only, or just the
            // runtime type name; an empty name counts as missing.
            if (endPoint != null)
                if (!string.IsNullOrEmpty(e_name))
                    return string.Format(StringResources.GetString(-1445216409), e_name, typeName, endPoint);
                else
                    return string.Format(StringResources.GetString(-1445216426), typeName, endPoint);
            else if (!string.IsNullOrEmpty(e_name))
                return string.Format(StringResources.GetString(-1445216442), e_name, typeName);
            else
                return typeName;
        }

        private void HandleEndPointChanged()
        {
            // A connection in state None or Disposing stays cached. Any other is dropped from the
            // cache without being disposed, and the next CreateConnection call then builds a new
            // one.
            lock (syncRoot)
                if (connection != null && connection.State != ConnectionState.None && connection.State != ConnectionState.Disposing)
                    connection = null;
        }

        private void HandleEndPointChanged(object sender, EventArgs e)
        {
            HandleEndPointChanged();
        }
    }
}
