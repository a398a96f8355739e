using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Connection to a PLC device: opens, connects and closes, reports each state change through
    /// its events and through PlcNotifications, and reads and writes values as data nodes. The
    /// device-specific work is left to CreateChannel, OpenCore, ConnectCore, CloseCore,
    /// ReadNodesCore and WriteNodesCore. Every read and write keeps its outcome in the status of the type it used
    /// (GetStatus) and in Status.
    /// </summary>
    public abstract class PlcDeviceConnection : IPlcStatusProvider, IDisposable
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcDeviceConnectionChannel channel;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcDevice device;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool isDisposed;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private PlcDeviceConnectionState state;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly PlcStatus status;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<PlcType, PlcStatus> statuses;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly object syncRoot;

        protected PlcDeviceConnection(PlcDevice device)
        {
            ArgumentGuard.ValidateNotNull(device, nameof(device), false);
            this.device = device;
            this.status = new PlcStatus();
            this.statuses = new Dictionary<PlcType, PlcStatus>();
            this.syncRoot = new object();
            this.state = PlcDeviceConnectionState.Created;
            PlcNotifications.RaiseConnectionCreated(this);
        }

        public event EventHandler Closed;

        public event EventHandler Closing;

        public event EventHandler Connected;

        public event EventHandler Connecting;

        public event EventHandler Disconnected;

        public event EventHandler Faulted;

        public event EventHandler Opened;

        public event EventHandler Opening;

        public event EventHandler<PlcNotifications.PlcDeviceConnectionStateChangedEventArgs> StateChanged;

        public PlcDevice Device
        {
            get { return this.device; }
        }

        /// <summary>
        /// The channel that CreateChannel made when the connection opened; null while closed.
        /// </summary>
        protected PlcDeviceConnectionChannel Channel
        {
            get { return this.channel; }
        }

        protected object SyncRoot
        {
            get { return this.syncRoot; }
        }

        public virtual bool IsConnected
        {
            get
            {
                this.DenyIfIsDisposed();
                return this.state == PlcDeviceConnectionState.Connected;
            }
        }

        public bool IsDisposed
        {
            get { return this.isDisposed; }
        }

        /// <summary>
        /// Setting a new state raises StateChanged and then the event of the state entered.
        /// </summary>
        public PlcDeviceConnectionState State
        {
            get
            {
                return this.state;
            }
            protected set
            {
                PlcDeviceConnectionState oldState = this.state;
                if (oldState != value)
                {
                    this.state = value;
                    this.OnStateChanged(oldState, value);
                }
            }
        }

        public PlcStatus Status
        {
            get { return this.status; }
        }

        public void Open()
        {
            this.DenyIfIsDisposed();
            lock (this.syncRoot)
            {
                if (this.state == PlcDeviceConnectionState.Created || this.state == PlcDeviceConnectionState.Closed)
                {
                    this.State = PlcDeviceConnectionState.Opening;
                    this.Invoke(this.OpenCore);
                    if (this.state != PlcDeviceConnectionState.Faulted)
                    {
                        this.State = PlcDeviceConnectionState.Opened;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the connection first when it is not open yet.
        /// </summary>
        public void Connect()
        {
            this.Open();
            lock (this.syncRoot)
            {
                if (this.state == PlcDeviceConnectionState.Opened || this.state == PlcDeviceConnectionState.Disconnected)
                {
                    this.State = PlcDeviceConnectionState.Connecting;
                    this.Invoke(this.ConnectCore);
                    if (this.state != PlcDeviceConnectionState.Faulted)
                    {
                        this.State = PlcDeviceConnectionState.Connected;
                    }
                }
            }
        }

        public void Close()
        {
            this.DenyIfIsDisposed();
            lock (this.syncRoot)
            {
                if (this.state != PlcDeviceConnectionState.Created && !this.IsClosedState())
                {
                    this.State = PlcDeviceConnectionState.Closing;
                    try
                    {
                        this.CloseCore();
                    }
                    finally
                    {
                        if (this.channel != null)
                        {
                            this.channel.Dispose();
                            this.channel = null;
                        }
                        this.State = PlcDeviceConnectionState.Closed;
                    }
                }
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        public PlcStatus GetStatus(PlcType type)
        {
            ArgumentGuard.ValidateNotNull(type, nameof(type), false);
            lock (this.statuses)
            {
                PlcStatus typeStatus;
                if (!this.statuses.TryGetValue(type, out typeStatus))
                {
                    typeStatus = new PlcStatus();
                    typeStatus.SetType(type);
                    this.statuses.Add(type, typeStatus);
                }
                return typeStatus;
            }
        }

        public bool IsClosedState()
        {
            return this.state == PlcDeviceConnectionState.Closing || this.state == PlcDeviceConnectionState.Closed;
        }

        public object ReadValue(PlcType type)
        {
            ArgumentGuard.ValidateNotNull(type, nameof(type), false);
            PlcDataNode node = this.CreateNode(type);
            this.ReadNodes(new PlcDataNode[] { node });
            return node.Value;
        }

        /// <summary>
        /// Reads all nodes at once; a node that fails leaves its code in its status, and the first
        /// failure is thrown after all nodes were read.
        /// </summary>
        public object[] ReadNodes(IEnumerable<PlcDataNode> nodes)
        {
            ArgumentGuard.ValidateNotNull(nodes, nameof(nodes), true);
            PlcDataNode[] items = nodes.ToArray();
            object[] values;
            lock (this.syncRoot)
            {
                this.DenyIfNotOpen();
                this.Connect();
                values = this.ReadNodesCore(items).ToArray();
            }
            this.EvaluateNodes(items);
            return values;
        }

        public object[] ReadValues(IEnumerable<PlcType> types)
        {
            ArgumentGuard.ValidateNotNull(types, nameof(types), true);
            return this.ReadNodes(types.Select(this.CreateNode).ToArray());
        }

        /// <summary>
        /// Reads all values at once; each result goes to its value, so a changed value raises its
        /// Changed events.
        /// </summary>
        public object[] ReadValues(IEnumerable<IPlcValue> values)
        {
            ArgumentGuard.ValidateNotNull(values, nameof(values), true);
            return this.ReadNodes(values.Select(value => this.CreateNode(value.Type, value)).ToArray());
        }

        /// <summary>
        /// Writes the current Value of each value, all at once.
        /// </summary>
        public void WriteValues(IEnumerable<IPlcValue> values)
        {
            ArgumentGuard.ValidateNotNull(values, nameof(values), true);
            this.WriteNodes(values.Select(value => this.CreateNode(value.Type, value)).ToArray());
        }

        public void WriteValue(PlcType type, object value)
        {
            ArgumentGuard.ValidateNotNull(type, nameof(type), false);
            PlcDataNode node = this.CreateNode(type);
            node.Value = value;
            this.WriteNodes(new PlcDataNode[] { node });
        }

        public void WriteNodes(IEnumerable<PlcDataNode> nodes)
        {
            ArgumentGuard.ValidateNotNull(nodes, nameof(nodes), true);
            PlcDataNode[] items = nodes.ToArray();
            lock (this.syncRoot)
            {
                this.DenyIfNotOpen();
                this.Connect();
                this.WriteNodesCore(items);
            }
            this.EvaluateNodes(items);
        }

        public void WriteValues(IEnumerable<PlcType> types, IEnumerable<object> values)
        {
            ArgumentGuard.ValidateNotNull(types, nameof(types), true);
            ArgumentGuard.ValidateNotNull(values, nameof(values), false);
            this.WriteNodes(types.Zip(values, (type, value) =>
            {
                PlcDataNode node = this.CreateNode(type);
                node.Value = value;
                return node;
            }).ToArray());
        }

        // Reads and writes by address: the type of the value follows from the method, an array
        // type of the given count from the overload with a count.

        public bool ReadBoolean(PlcAddress address) { return (bool) this.ReadValue(PlcBooleanType.Of(address)); }

        public bool[] ReadBoolean(PlcAddress address, int count) { return (bool[]) this.ReadValue(PlcBooleanArrayType.Of(address, count)); }

        public byte ReadByte(PlcAddress address) { return (byte) this.ReadValue(PlcByteType.Of(address)); }

        public byte[] ReadByte(PlcAddress address, int count) { return (byte[]) this.ReadValue(PlcByteArrayType.Of(address, count)); }

        public char ReadChar(PlcAddress address) { return (char) this.ReadValue(PlcCharType.Of(address)); }

        public char[] ReadChar(PlcAddress address, int count) { return (char[]) this.ReadValue(PlcCharArrayType.Of(address, count)); }

        public DateTime ReadDate(PlcAddress address) { return (DateTime) this.ReadValue(PlcDateType.Of(address)); }

        public DateTime ReadDateTime(PlcAddress address) { return (DateTime) this.ReadValue(PlcDateTimeType.Of(address)); }

        public double ReadDouble(PlcAddress address) { return (double) this.ReadValue(PlcDoubleType.Of(address)); }

        public double[] ReadDouble(PlcAddress address, int count) { return (double[]) this.ReadValue(PlcDoubleArrayType.Of(address, count)); }

        public short ReadInt16(PlcAddress address) { return (short) this.ReadValue(PlcInt16Type.Of(address)); }

        public short[] ReadInt16(PlcAddress address, int count) { return (short[]) this.ReadValue(PlcInt16ArrayType.Of(address, count)); }

        public int ReadInt32(PlcAddress address) { return (int) this.ReadValue(PlcInt32Type.Of(address)); }

        public int[] ReadInt32(PlcAddress address, int count) { return (int[]) this.ReadValue(PlcInt32ArrayType.Of(address, count)); }

        public float ReadReal(PlcAddress address) { return (float) this.ReadValue(PlcRealType.Of(address)); }

        public float[] ReadReal(PlcAddress address, int count) { return (float[]) this.ReadValue(PlcRealArrayType.Of(address, count)); }

        public TimeSpan ReadS5Time(PlcAddress address) { return (TimeSpan) this.ReadValue(PlcS5TimeType.Of(address)); }

        public TimeSpan ReadTime(PlcAddress address) { return (TimeSpan) this.ReadValue(PlcTimeType.Of(address)); }

        public TimeSpan ReadTimeOfDay(PlcAddress address) { return (TimeSpan) this.ReadValue(PlcTimeOfDayType.Of(address)); }

        public ushort ReadUInt16(PlcAddress address) { return (ushort) this.ReadValue(PlcUInt16Type.Of(address)); }

        public ushort[] ReadUInt16(PlcAddress address, int count) { return (ushort[]) this.ReadValue(PlcUInt16ArrayType.Of(address, count)); }

        public uint ReadUInt32(PlcAddress address) { return (uint) this.ReadValue(PlcUInt32Type.Of(address)); }

        public uint[] ReadUInt32(PlcAddress address, int count) { return (uint[]) this.ReadValue(PlcUInt32ArrayType.Of(address, count)); }

        public string ReadString(PlcAddress address) { return this.ReadString(address, PlcStringType.MaxLength); }

        public string ReadString(PlcAddress address, int length) { return (string) this.ReadValue(PlcStringType.Of(address, length)); }

        public void WriteBoolean(PlcAddress address, bool value) { this.WriteValue(PlcBooleanType.Of(address), value); }

        public void WriteBoolean(PlcAddress address, bool[] values) { this.WriteValue(PlcBooleanArrayType.Of(address, values.Length), values); }

        public void WriteByte(PlcAddress address, byte value) { this.WriteValue(PlcByteType.Of(address), value); }

        public void WriteByte(PlcAddress address, byte[] values) { this.WriteValue(PlcByteArrayType.Of(address, values.Length), values); }

        public void WriteChar(PlcAddress address, char value) { this.WriteValue(PlcCharType.Of(address), value); }

        public void WriteChar(PlcAddress address, char[] values) { this.WriteValue(PlcCharArrayType.Of(address, values.Length), values); }

        public void WriteDate(PlcAddress address, DateTime value) { this.WriteValue(PlcDateType.Of(address), value); }

        public void WriteDateTime(PlcAddress address, DateTime value) { this.WriteValue(PlcDateTimeType.Of(address), value); }

        public void WriteDouble(PlcAddress address, double value) { this.WriteValue(PlcDoubleType.Of(address), value); }

        public void WriteDouble(PlcAddress address, double[] values) { this.WriteValue(PlcDoubleArrayType.Of(address, values.Length), values); }

        public void WriteInt16(PlcAddress address, short value) { this.WriteValue(PlcInt16Type.Of(address), value); }

        public void WriteInt16(PlcAddress address, short[] values) { this.WriteValue(PlcInt16ArrayType.Of(address, values.Length), values); }

        public void WriteInt32(PlcAddress address, int value) { this.WriteValue(PlcInt32Type.Of(address), value); }

        public void WriteInt32(PlcAddress address, int[] values) { this.WriteValue(PlcInt32ArrayType.Of(address, values.Length), values); }

        public void WriteReal(PlcAddress address, float value) { this.WriteValue(PlcRealType.Of(address), value); }

        public void WriteReal(PlcAddress address, float[] values) { this.WriteValue(PlcRealArrayType.Of(address, values.Length), values); }

        public void WriteS5Time(PlcAddress address, TimeSpan value) { this.WriteValue(PlcS5TimeType.Of(address), value); }

        public void WriteTime(PlcAddress address, TimeSpan value) { this.WriteValue(PlcTimeType.Of(address), value); }

        public void WriteTimeOfDay(PlcAddress address, TimeSpan value) { this.WriteValue(PlcTimeOfDayType.Of(address), value); }

        public void WriteUInt16(PlcAddress address, ushort value) { this.WriteValue(PlcUInt16Type.Of(address), value); }

        public void WriteUInt16(PlcAddress address, ushort[] values) { this.WriteValue(PlcUInt16ArrayType.Of(address, values.Length), values); }

        public void WriteUInt32(PlcAddress address, uint value) { this.WriteValue(PlcUInt32Type.Of(address), value); }

        public void WriteUInt32(PlcAddress address, uint[] values) { this.WriteValue(PlcUInt32ArrayType.Of(address, values.Length), values); }

        public void WriteString(PlcAddress address, string value) { this.WriteValue(PlcStringType.Of(address, value.Length), value); }

        public DateTime ReadDate(PlcDateType type) { return (DateTime) this.ReadValue(type); }

        public DateTime ReadDateTime(PlcDateTimeType type) { return (DateTime) this.ReadValue(type); }

        public DateTime ReadDateTimeLong(PlcDateTimeLongType type) { return (DateTime) this.ReadValue(type); }

        public double ReadDouble(PlcDoubleType type) { return (double) this.ReadValue(type); }

        public short[] ReadInt16(PlcInt16ArrayType type) { return (short[]) this.ReadValue(type); }

        public int[] ReadInt32(PlcInt32ArrayType type) { return (int[]) this.ReadValue(type); }

        public long[] ReadInt64(PlcInt64ArrayType type) { return (long[]) this.ReadValue(type); }

        public float[] ReadReal(PlcRealArrayType type) { return (float[]) this.ReadValue(type); }

        public TimeSpan ReadS5Time(PlcS5TimeType type) { return (TimeSpan) this.ReadValue(type); }

        public string ReadString(PlcStringType type) { return (string) this.ReadValue(type); }

        public TimeSpan ReadTime(PlcTimeType type) { return (TimeSpan) this.ReadValue(type); }

        public TimeSpan ReadTimeOfDay(PlcTimeOfDayType type) { return (TimeSpan) this.ReadValue(type); }

        public ushort[] ReadUInt16(PlcUInt16ArrayType type) { return (ushort[]) this.ReadValue(type); }

        public uint[] ReadUInt32(PlcUInt32ArrayType type) { return (uint[]) this.ReadValue(type); }

        public ulong[] ReadUInt64(PlcUInt64ArrayType type) { return (ulong[]) this.ReadValue(type); }

        public void WriteDate(PlcDateType type, DateTime value) { this.WriteValue(type, value); }

        public void WriteDateTime(PlcDateTimeType type, DateTime value) { this.WriteValue(type, value); }

        public void WriteDateTimeLong(PlcDateTimeLongType type, DateTime value) { this.WriteValue(type, value); }

        public void WriteDouble(PlcDoubleType type, double value) { this.WriteValue(type, value); }

        public void WriteInt16(PlcInt16ArrayType type, short[] values) { this.WriteValue(type, values); }

        public void WriteInt32(PlcInt32ArrayType type, int[] values) { this.WriteValue(type, values); }

        public void WriteInt64(PlcInt64ArrayType type, long[] values) { this.WriteValue(type, values); }

        public void WriteReal(PlcRealArrayType type, float[] values) { this.WriteValue(type, values); }

        public void WriteS5Time(PlcS5TimeType type, TimeSpan value) { this.WriteValue(type, value); }

        public void WriteString(PlcStringType type, string value) { this.WriteValue(type, value); }

        public void WriteTime(PlcTimeType type, TimeSpan value) { this.WriteValue(type, value); }

        public void WriteTimeOfDay(PlcTimeOfDayType type, TimeSpan value) { this.WriteValue(type, value); }

        public void WriteUInt16(PlcUInt16ArrayType type, ushort[] values) { this.WriteValue(type, values); }

        public void WriteUInt32(PlcUInt32ArrayType type, uint[] values) { this.WriteValue(type, values); }

        public void WriteUInt64(PlcUInt64ArrayType type, ulong[] values) { this.WriteValue(type, values); }

        public override string ToString()
        {
            return string.Format("{0} ({1})", this.device, this.state);
        }

        internal object GetSyncRoot()
        {
            return this.syncRoot;
        }

        protected void DenyIfIsDisposed()
        {
            if (this.isDisposed)
            {
                throw new ObjectDisposedException(this.GetType().Name);
            }
        }

        protected void DenyIfFaulted()
        {
            if (this.state == PlcDeviceConnectionState.Faulted)
            {
                throw this.status.Exception;
            }
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing && !this.isDisposed)
            {
                this.Close();
                this.isDisposed = true;
            }
        }

        /// <summary>
        /// Closes the channel that OpenCore made.
        /// </summary>
        protected virtual void CloseCore()
        {
            if (this.channel != null)
            {
                this.channel.Close();
            }
        }

        protected virtual void ConnectCore()
        {
            if (this.channel != null)
            {
                this.Status.CopyFrom(this.channel.Connect());
            }
        }

        protected virtual PlcDeviceConnectionChannel CreateChannel()
        {
            return null;
        }

        /// <summary>
        /// The data node that carries a value of the type through a read or write.
        /// </summary>
        protected virtual PlcDataNode CreateNode(PlcType type)
        {
            return new PlcTypeNode(type);
        }

        /// <summary>
        /// The data node that carries a value through a read or write.
        /// </summary>
        protected virtual PlcDataNode CreateNode(PlcType type, IPlcValue value)
        {
            return new PlcValueNode(type, value);
        }

        /// <summary>
        /// Makes the channel (CreateChannel) and opens it; a subclass that overrides this without
        /// calling it works without a channel.
        /// </summary>
        protected virtual void OpenCore()
        {
            this.channel = this.CreateChannel();
            if (this.channel != null)
            {
                this.Status.CopyFrom(this.channel.Open());
            }
        }

        protected abstract IEnumerable<object> ReadNodesCore(IEnumerable<PlcDataNode> nodes);

        protected abstract void WriteNodesCore(IEnumerable<PlcDataNode> nodes);

        protected virtual void OnStateChanged(PlcDeviceConnectionState oldState, PlcDeviceConnectionState newState)
        {
            this.StateChanged?.Invoke(this, new PlcNotifications.PlcDeviceConnectionStateChangedEventArgs(this, oldState, newState));
            PlcNotifications.RaiseConnectionStateChanged(this, oldState, newState);
            switch (newState)
            {
                case PlcDeviceConnectionState.Opening:
                    this.Opening?.Invoke(this, EventArgs.Empty);
                    PlcNotifications.RaiseConnectionOpening(this);
                    break;
                case PlcDeviceConnectionState.Opened:
                    this.Opened?.Invoke(this, EventArgs.Empty);
                    PlcNotifications.RaiseConnectionOpened(this);
                    break;
                case PlcDeviceConnectionState.Connecting:
                    this.Connecting?.Invoke(this, EventArgs.Empty);
                    PlcNotifications.RaiseConnectionConnecting(this);
                    break;
                case PlcDeviceConnectionState.Connected:
                    this.Connected?.Invoke(this, EventArgs.Empty);
                    PlcNotifications.RaiseConnectionConnected(this);
                    break;
                case PlcDeviceConnectionState.Disconnected:
                    this.Disconnected?.Invoke(this, EventArgs.Empty);
                    PlcNotifications.RaiseConnectionDisconnected(this);
                    break;
                case PlcDeviceConnectionState.Faulted:
                    this.Faulted?.Invoke(this, EventArgs.Empty);
                    PlcNotifications.RaiseConnectionFaulted(this);
                    break;
                case PlcDeviceConnectionState.Closing:
                    this.Closing?.Invoke(this, EventArgs.Empty);
                    PlcNotifications.RaiseConnectionClosing(this);
                    break;
                case PlcDeviceConnectionState.Closed:
                    this.Closed?.Invoke(this, EventArgs.Empty);
                    PlcNotifications.RaiseConnectionClosed(this);
                    break;
            }
        }

        /// <summary>
        /// A connection not opened yet is opened by the read or write; a closed one refuses it.
        /// </summary>
        private void DenyIfNotOpen()
        {
            this.DenyIfIsDisposed();
            this.DenyIfFaulted();
            if (this.IsClosedState())
            {
                throw new InvalidOperationException();
            }
        }

        private void EvaluateNodes(IEnumerable<PlcDataNode> nodes)
        {
            foreach (PlcDataNode node in nodes)
            {
                if (node.HasStatus)
                {
                    PlcNotifications.EvaluateStatusCore(node);
                }
            }
        }

        /// <summary>
        /// A step that throws leaves the connection faulted with the exception in Status.
        /// </summary>
        private void Invoke(Action step)
        {
            try
            {
                step();
            }
            catch (Exception exception)
            {
                this.status.SetCode(PlcStatusCode.General);
                this.status.SetInnerException(exception);
                this.State = PlcDeviceConnectionState.Faulted;
                throw;
            }
        }
    }
}
