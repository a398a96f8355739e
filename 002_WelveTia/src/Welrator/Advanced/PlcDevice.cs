/*
 * Models a controller device that keeps one cached connection, a cache of memory blocks, and
 * collections of objects, data types and values. Connections come from the derived class's
 * CreateConnectionCore. They are reused only while they stay healthy, and are dropped whenever the
 * end point is replaced or raises a state change. Blocks are looked up or created through GetBlock
 * and added in bulk through AddBlocks. Every block access, and the dropping of a connection, runs
 * under the single syncRoot lock.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;
namespace Welrator.Advanced
{
    /// <summary>Defines a generic object to represents the basic properties of a PLC device.</summary>

    internal abstract class PlcDevice : IPlcDevice2
    {
        #region Fields

        // Collections
        private BlockCollection blocks;
        /// <summary>
        /// Holds the last connection returned by CreateConnection; it is set to null when the end
        /// point changes.
        /// </summary>
        private PlcDeviceConnection connection;
        private NetworkChannelBase endPoint;
        private string name;
        private NamedItemCollection objects;
        /// <summary>
        /// Guards the block cache and the connection reset so that concurrent callers see one
        /// consistent state.
        /// </summary>
        private object syncRoot;
        private NodeCollection types;
        private NamedItemCollection2 values;

        #endregion

        #region Abstract Methods

        public abstract IPlcInfo GetInfo();
        protected abstract PlcDeviceConnection CreateConnectionCore();
        protected abstract BlockBase GetBlockCore(BlockAddress operand);

        #endregion


        #region Constructors

        /// <summary>
        /// Builds the empty collections and the lock. The end point stays null until the setter
        /// assigns one.
        /// </summary>
        protected PlcDevice()
        {
            this.syncRoot = new object();
            this.blocks = new BlockCollection();
            this.objects = new NamedItemCollection();
            this.types = new NodeCollection();
            this.values = new NamedItemCollection2();
            TraceLog.TraceConstruction<PlcDevice>(new object[] { });
        }

        /// <summary>
        /// Chains to the parameterless constructor so the collections exist before the end point is
        /// stored. A null end point is rejected.
        /// </summary>
        protected PlcDevice(NetworkChannelBase endPoint) : this()
        {
            ArgumentGuard.ValidateNotNull(endPoint, StringTable.GetString(1156722142), false);
            this.endPoint = endPoint;
            // Subscribes to the end point's state changes so that a change there discards the
            // cached connection.
            this.endPoint.AddStateChanged(HandleEndPointChanged);
            TraceLog.TraceConstruction<PlcDevice>(new object[] { endPoint });
        }

        #endregion


        #region Public Properties

        /// <summary>Gets or sets the <see cref="NetworkChannelBase"/> used to reach the PLC device.</summary>

        public NetworkChannelBase EndPoint
        {
            get
            {
                return this.endPoint;
            }
            set
            {
                ArgumentGuard.ValidateNotNull(value, StringTable.GetString(1156718909), false);
                // Assigning the same instance does nothing, which keeps the cached connection and
                // avoids subscribing the handler twice.
                if (object.ReferenceEquals(this.endPoint, value) == false)
                {
                    if (this.endPoint != null)
                    {
                        this.endPoint.RemoveStateChanged(HandleEndPointChanged);
                    }
                    this.endPoint = value;
                    if (this.endPoint != null)
                    {
                        this.endPoint.AddStateChanged(HandleEndPointChanged);
                    }
                    // Replacing the end point counts as a change, so a connection built for the
                    // old end point is no longer reused.
                    this.HandleEndPointChanged();
                }
            }
        }

        /// <summary>Gets or sets the name of the current PLC device.</summary>

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }


        /// <summary>Gets the collection of objects in the current PLC device.</summary>

        public NamedItemCollection Objects
        {
            get
            {
                return this.objects;
            }
        }

        /// <summary>Gets the collection of data types in the current PLC device.</summary>

        public NodeCollection Types
        {
            get
            {
                return this.types;
            }
        }

        /// <summary>Gets the collection of data holdings in the current PLC device.</summary>

        public NamedItemCollection2 Values
        {
            get
            {
                return this.values;
            }
        }

        /// <summary>Gets the collection of blocks in the current PLC device.</summary>

        public BlockCollection Blocks
        {
            get
            {
                return this.blocks;
            }
        }
        #endregion


        #region Methods Public
        public PlcDeviceConnection CreateConnection()
        {
            TraceLog.TraceCall<PlcDevice>(StringTable.GetString(1156722127), new object[] { });
            // Passing true means this overload always builds a fresh connection through
            // CreateConnectionCore.
            return this.CreateConnection(true);
        }

        public PlcDeviceConnection CreateConnection(bool createNew)
        {
            TraceLog.TraceCall<PlcDevice>(StringTable.GetString(1156722127), new object[] { });
            // The connection is reused only when the caller passed false and the cached one
            // exists, is not disposed and is not Faulted. For example, false with a Faulted
            // connection still yields a new one.
            lock (this.syncRoot)
            {
                createNew = (createNew || ((this.connection == null || this.connection.IsDisposed != false) || this.connection.State == ConnectionState.Faulted));
                if (createNew)
                {
                    // The previous connection is overwritten without being disposed, so whoever
                    // already holds it still owns it.
                    this.connection = this.CreateConnectionCore();
                }
                return this.connection;
            }
        }

        /// <summary>Creates a new <see cref="BlockBase"/> or return the existing.</summary>

        public BlockBase GetBlock(BlockAddress operand)
        {
            ArgumentGuard.ValidateNotNull(operand, StringTable.GetString(1156720288), false);
            BlockBase block = null;
            // The lookup and creation happen under one lock, so two callers asking for the same
            // address get the same block. GetBlockCore runs while the lock is held.
            lock (this.syncRoot)
            {
                if (this.blocks.Contains(operand) == true)
                {
                    block = this.blocks[operand];
                    // This is called only when a cached block is handed out, not when a block is
                    // newly created.
                    block.Load();
                }
                else
                {
                    block = this.GetBlockCore(operand);
                    this.blocks.Add(block);
                }
            }
            return block;
        }

        /// <summary>Returns an array of <see cref="BlockBase"/> existing.</summary>

        public BlockBase[] GetBlocks()
        {
            return this.GetBlocksCore();
        }


        /// <summary>
        /// Returns a copy taken under the lock, so callers can enumerate it while other threads add
        /// blocks.
        /// </summary>
        internal virtual BlockBase[] GetBlocksCore()
        {
            lock (this.syncRoot)
            {
                return this.blocks.ToArray();
            }
        }

        #endregion

        #region Methods Internal

        /// <summary>Adds the <see cref="BlockBase"/> to the internal collection.</summary>

        internal void AddBlocks(IEnumerable<BlockBase> blocks)
        {
            lock (this.syncRoot)
            {
                foreach (BlockBase block in blocks)
                {
                    // Duplicates are matched by the block's address. An already cached block wins
                    // over the incoming one.
                    if (this.blocks.Contains(block.GetBlock()) == false)
                    {
                        this.blocks.Add(block);
                    }
                }
            }
        }


        /// <summary>
        /// Uses the runtime type name, so derived devices show their own class. It picks one of
        /// three formats depending on whether a name and an end point are set.
        /// </summary>
        public override string ToString()
        {
            string pname = this.name;
            string str = this.GetType().Name;

            if (this.endPoint == null)
            {
                return (string.IsNullOrEmpty(pname)) ? str : string.Format(StringTable.GetString(1156722144), pname, str);

            }
            if (string.IsNullOrEmpty(pname))
            {
                return string.Format(StringTable.GetString(1156722064), str, this.endPoint);
            }
            else
            {
                return string.Format(StringTable.GetString(1156722049), pname, str, endPoint);
            }
        }

        #endregion


        // Methods

        private void HandleEndPointChanged()
        {
            lock (this.syncRoot)
            {
                // Only a connection in a state other than None or Disposed is forgotten. It is not
                // disposed here, and the next CreateConnection(false) builds a new one.
                if (((this.connection != null) && (this.connection.State != ConnectionState.None)) && (this.connection.State != ConnectionState.Disposed))
                {
                    this.connection = null;
                }
            }
        }

        /// <summary>
        /// Adapts the end point's state-change callback to the parameterless handler.
        /// </summary>
        private void HandleEndPointChanged(object sender, EventArgs e)
        {
            this.HandleEndPointChanged();
        }
    }
}
