/*
 * The engine's connection to one device, written from what its subclasses (WelratorDeviceConnection,
 * MemoryDeviceConnection), its device, its channel (PlcConnectionBase) and the COM connection use of
 * it. The work goes to a channel that CreateChannel builds on the first Open; the channel's steps
 * carry scrambled names that PlcConnectionBase's header and the MATLAB part's twin
 * (DeviceConnectionBase: Connect, Disconnect, Reset) explain: the channel's Shutdown connects, its
 * Open disconnects and its Close resets. Every value read or written becomes a ScopeNode built by
 * CreateNode and goes through ReadNodesCore or WriteNodesCore under SyncRoot; afterwards a result
 * other than 0 in Status is thrown as its CommunicationException. State changes raise StateChanged
 * and the event of the new state.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Welrator.Advanced
{
    internal abstract class PlcDeviceConnection : IHasStatus, IDisposable
    {
        /// <summary>
        /// The watch dog interval, in milliseconds, of a connection that has none set.
        /// </summary>
        public const int DefaultInterval = 60000;

        private readonly PlcDevice device;
        private readonly object syncRoot;
        private readonly OperationStatus status;
        private readonly Dictionary<PlcTag, OperationStatus> typeStatus;
        private PlcConnectionBase channel;
        private ConnectionState state;
        private bool isDisposed;
        private int breakDetectionTimeout;
        private int connectTimeout;
        private int receiveTimeout;
        private int transmitTimeout;
        private bool useBreakDetection;
        private bool useWatchDog;
        private int watchDogInterval;

        protected PlcDeviceConnection(PlcDevice device)
        {
            ArgumentGuard.ValidateNotNull(device, "device", false);

            this.device = device;
            this.syncRoot = new object();
            this.status = new OperationStatus();
            this.typeStatus = new Dictionary<PlcTag, OperationStatus>();
            this.breakDetectionTimeout = 5000;
            this.connectTimeout = 5000;
            this.receiveTimeout = 5000;
            this.transmitTimeout = 5000;
            this.watchDogInterval = DefaultInterval;
        }

        public event EventHandler Closed;
        public event EventHandler Closing;
        public event EventHandler Connected;
        public event EventHandler Connecting;
        public event EventHandler Disconnected;
        public event EventHandler Faulted;
        public event EventHandler Opened;
        public event EventHandler Opening;
        public event EventHandler<BoundsEventArgs> StateChanged;

        public PlcDevice Device
        {
            get { return device; }
        }

        public object SyncRoot
        {
            get { return syncRoot; }
        }

        public OperationStatus Status
        {
            get { return status; }
        }

        public bool IsDisposed
        {
            get { return isDisposed; }
        }

        /// <summary>
        /// Connected while the channel reports itself online.
        /// </summary>
        public virtual bool IsConnected
        {
            get
            {
                DenyIfIsDisposed();
                var current = channel;
                return current != null && current.IsOnline();
            }
        }

        public ConnectionState State
        {
            get { return state; }
            protected set
            {
                ConnectionState oldState = state;

                if (oldState == value)
                    return;

                state = value;
                RaiseStateEvents(oldState, value);
            }
        }

        public int BreakDetectionTimeout
        {
            get { return breakDetectionTimeout; }
            set { breakDetectionTimeout = value; }
        }

        public int ConnectTimeout
        {
            get { return connectTimeout; }
            set { connectTimeout = value; }
        }

        public int ReceiveTimeout
        {
            get { return receiveTimeout; }
            set { receiveTimeout = value; }
        }

        public int TransmitTimeout
        {
            get { return transmitTimeout; }
            set { transmitTimeout = value; }
        }

        public bool UseBreakDetection
        {
            get { return useBreakDetection; }
            set { useBreakDetection = value; }
        }

        public bool UseWatchDog
        {
            get { return useWatchDog; }
            set { useWatchDog = value; }
        }

        public int WatchDogInterval
        {
            get { return watchDogInterval; }
            set { watchDogInterval = value; }
        }

        /// <summary>
        /// Null until the first Open builds it.
        /// </summary>
        protected PlcConnectionBase Channel
        {
            get { return channel; }
        }

        /// <summary>
        /// Opening builds the channel and connects it; a failed connect leaves the connection
        /// Faulted and throws.
        /// </summary>
        public void Open()
        {
            DenyIfIsDisposed();

            lock (syncRoot)
            {
                Raise(Opening);
                OpenCore();

                if (state == ConnectionState.Connected)
                    Raise(Opened);

                ThrowIfFailed();
            }
        }

        /// <summary>
        /// Connects an opened connection again, e.g. after the device went away.
        /// </summary>
        public void Connect()
        {
            DenyIfIsDisposed();

            lock (syncRoot)
            {
                ConnectCore();
                ThrowIfFailed();
            }
        }

        public void Close()
        {
            DenyIfIsDisposed();

            lock (syncRoot)
            {
                if (state == ConnectionState.None || state == ConnectionState.Closed)
                    return;

                Raise(Closing);
                CloseCore();
                State = ConnectionState.Closed;
            }
        }

        public void Dispose()
        {
            lock (syncRoot)
            {
                if (isDisposed)
                    return;

                if (channel != null)
                {
                    channel.Dispose();
                    channel = null;
                }

                isDisposed = true;
                State = ConnectionState.Disposed;
            }
        }

        /// <summary>
        /// The status kept for one type; each type gets its own, created on first use.
        /// </summary>
        public OperationStatus GetStatus(PlcTag type)
        {
            lock (typeStatus)
            {
                OperationStatus result;

                if (!typeStatus.TryGetValue(type, out result))
                {
                    result = new OperationStatus();
                    typeStatus.Add(type, result);
                }

                return result;
            }
        }

        public object[] ReadValues(IPlcVariable[] values)
        {
            ArgumentGuard.ValidateNotNull(values, "values", false);
            return ReadNodes(values.Select(value => CreateNode(value.Type, value)).ToArray());
        }

        public object[] ReadValues(PlcTag[] types)
        {
            ArgumentGuard.ValidateNotNull(types, "types", false);
            return ReadNodes(types.Select(type => CreateNode(type)).ToArray());
        }

        public void WriteValues(IPlcVariable[] values)
        {
            ArgumentGuard.ValidateNotNull(values, "values", false);
            WriteNodes(values.Select(value => CreateNode(value.Type, value)).ToArray());
        }

        public T[] ReadValues<T>(PlcValue2 address, int count)
        {
            return (T[])ReadValues(new PlcTag[] { PlcTag.Create<T>(address, count) })[0];
        }

        public void WriteValues<T>(PlcValue2 address, T[] values)
        {
            Write(PlcTag.Create<T>(address, values.Length), values);
        }

        public T ReadValue<T>(PlcValue2 address)
        {
            return (T)ReadValues(new PlcTag[] { PlcTag.Create<T>(address) })[0];
        }

        public void WriteValue<T>(PlcValue2 address, T value)
        {
            var node = CreateNode(PlcTag.Create<T>(address));
            node.SetValue(value);
            WriteNodes(new ScopeNode[] { node });
        }

        public bool ReadBoolean(string address) { return (bool)Read(PlcDataType.Bool, address); }
        public bool[] ReadBoolean(string address, int count) { return (bool[])Read(PlcDataType.Bool, address, count); }
        public byte ReadByte(string address) { return (byte)Read(PlcDataType.Byte, address); }
        public byte[] ReadByte(string address, int count) { return (byte[])Read(PlcDataType.Byte, address, count); }
        public char ReadChar(string address) { return (char)Read(PlcDataType.Char, address); }
        public char[] ReadChar(string address, int count) { return (char[])Read(PlcDataType.Char, address, count); }
        public DateTime ReadDate(string address) { return (DateTime)Read(PlcDataType.Date, address); }
        public DateTime ReadDateTime(string address) { return (DateTime)Read(PlcDataType.DateTime, address); }
        public double ReadDouble(string address) { return (double)Read(PlcDataType.Double, address); }
        public double[] ReadDouble(string address, int count) { return (double[])Read(PlcDataType.Double, address, count); }
        public short ReadInt16(string address) { return (short)Read(PlcDataType.Int, address); }
        public short[] ReadInt16(string address, int count) { return (short[])Read(PlcDataType.Int, address, count); }
        public int ReadInt32(string address) { return (int)Read(PlcDataType.DInt, address); }
        public int[] ReadInt32(string address, int count) { return (int[])Read(PlcDataType.DInt, address, count); }
        public float ReadReal(string address) { return (float)Read(PlcDataType.Real, address); }
        public float[] ReadReal(string address, int count) { return (float[])Read(PlcDataType.Real, address, count); }
        public TimeSpan ReadS5Time(string address) { return (TimeSpan)Read(PlcDataType.S5Time, address); }
        public string ReadString(string address, int length) { return (string)Read(PlcDataType.String, address, length); }
        public TimeSpan ReadTime(string address) { return (TimeSpan)Read(PlcDataType.Time, address); }
        public TimeSpan ReadTimeOfDay(string address) { return (TimeSpan)Read(PlcDataType.TimeOfDay, address); }

        public void WriteBoolean(string address, bool value) { Write(PlcDataType.Bool, address, value); }
        public void WriteBoolean(string address, bool[] values) { Write(PlcDataType.Bool, address, values, values.Length); }
        public void WriteByte(string address, byte value) { Write(PlcDataType.Byte, address, value); }
        public void WriteByte(string address, byte[] values) { Write(PlcDataType.Byte, address, values, values.Length); }
        public void WriteChar(string address, char value) { Write(PlcDataType.Char, address, value); }
        public void WriteChar(string address, char[] values) { Write(PlcDataType.Char, address, values, values.Length); }
        public void WriteDate(string address, DateTime value) { Write(PlcDataType.Date, address, value); }
        public void WriteDateTime(string address, DateTime value) { Write(PlcDataType.DateTime, address, value); }
        public void WriteDouble(string address, double value) { Write(PlcDataType.Double, address, value); }
        public void WriteDouble(string address, double[] values) { Write(PlcDataType.Double, address, values, values.Length); }
        public void WriteInt16(string address, short value) { Write(PlcDataType.Int, address, value); }
        public void WriteInt16(string address, short[] values) { Write(PlcDataType.Int, address, values, values.Length); }
        public void WriteInt32(string address, int value) { Write(PlcDataType.DInt, address, value); }
        public void WriteInt32(string address, int[] values) { Write(PlcDataType.DInt, address, values, values.Length); }
        public void WriteReal(string address, float value) { Write(PlcDataType.Real, address, value); }
        public void WriteReal(string address, float[] values) { Write(PlcDataType.Real, address, values, values.Length); }
        public void WriteS5Time(string address, TimeSpan value) { Write(PlcDataType.S5Time, address, value); }
        public void WriteTime(string address, TimeSpan value) { Write(PlcDataType.Time, address, value); }
        public void WriteTimeOfDay(string address, TimeSpan value) { Write(PlcDataType.TimeOfDay, address, value); }

        // Typed overloads: the value types read and write themselves through these, each by its own type.
        public bool ReadBoolean(BooleanValue type) { return (bool)ReadValues(new PlcTag[] { type })[0]; }
        public bool[] ReadBoolean(BoolVector type) { return (bool[])ReadValues(new PlcTag[] { type })[0]; }
        public byte ReadByte(ByteValueType type) { return (byte)ReadValues(new PlcTag[] { type })[0]; }
        public byte[] ReadByte(ByteArrayValue type) { return (byte[])ReadValues(new PlcTag[] { type })[0]; }
        public char ReadChar(CharDataType type) { return (char)ReadValues(new PlcTag[] { type })[0]; }
        public char[] ReadChar(CharVector type) { return (char[])ReadValues(new PlcTag[] { type })[0]; }
        public DateTime ReadDate(DateTagType type) { return (DateTime)ReadValues(new PlcTag[] { type })[0]; }
        public DateTime ReadDateTime(DateTimeTag2 type) { return (DateTime)ReadValues(new PlcTag[] { type })[0]; }
        public DateTime ReadDateTimeLong(DateTimeLongValue type) { return (DateTime)ReadValues(new PlcTag[] { type })[0]; }
        public double ReadDouble(RealValue type) { return (double)ReadValues(new PlcTag[] { type })[0]; }
        public double[] ReadDouble(DoubleArray type) { return (double[])ReadValues(new PlcTag[] { type })[0]; }
        public short ReadInt16(Int16DataType type) { return (short)ReadValues(new PlcTag[] { type })[0]; }
        public short[] ReadInt16(Int16Array type) { return (short[])ReadValues(new PlcTag[] { type })[0]; }
        public int ReadInt32(IntVariable type) { return (int)ReadValues(new PlcTag[] { type })[0]; }
        public int[] ReadInt32(IntArrayVariable type) { return (int[])ReadValues(new PlcTag[] { type })[0]; }
        public long ReadInt64(Int64DataType type) { return (long)ReadValues(new PlcTag[] { type })[0]; }
        public long[] ReadInt64(Int64ArrayTag type) { return (long[])ReadValues(new PlcTag[] { type })[0]; }
        public double ReadLReal(RealDataType type) { return (double)ReadValues(new PlcTag[] { type })[0]; }
        public double[] ReadLReal(DoubleArrayVariable type) { return (double[])ReadValues(new PlcTag[] { type })[0]; }
        public float ReadReal(RealValueType type) { return (float)ReadValues(new PlcTag[] { type })[0]; }
        public float[] ReadReal(RealArray type) { return (float[])ReadValues(new PlcTag[] { type })[0]; }
        public TimeSpan ReadS5Time(S5TimeType type) { return (TimeSpan)ReadValues(new PlcTag[] { type })[0]; }
        public string ReadString(StringValue type) { return (string)ReadValues(new PlcTag[] { type })[0]; }
        public TimeSpan ReadTime(TimeValue type) { return (TimeSpan)ReadValues(new PlcTag[] { type })[0]; }
        public TimeSpan ReadTimeOfDay(TimeOfDayValueType type) { return (TimeSpan)ReadValues(new PlcTag[] { type })[0]; }
        public ushort ReadUInt16(WordTag2 type) { return (ushort)ReadValues(new PlcTag[] { type })[0]; }
        public ushort[] ReadUInt16(WordArray type) { return (ushort[])ReadValues(new PlcTag[] { type })[0]; }
        public uint ReadUInt32(DWordValueType type) { return (uint)ReadValues(new PlcTag[] { type })[0]; }
        public uint[] ReadUInt32(DWordArray type) { return (uint[])ReadValues(new PlcTag[] { type })[0]; }
        public ulong ReadUInt64(LWordType type) { return (ulong)ReadValues(new PlcTag[] { type })[0]; }
        public ulong[] ReadUInt64(WordVector type) { return (ulong[])ReadValues(new PlcTag[] { type })[0]; }

        public void WriteBoolean(BooleanValue type, bool value) { Write(type, value); }
        public void WriteBoolean(BoolVector type, bool[] value) { Write(type, value); }
        public void WriteByte(ByteValueType type, byte value) { Write(type, value); }
        public void WriteByte(ByteArrayValue type, byte[] value) { Write(type, value); }
        public void WriteChar(CharDataType type, char value) { Write(type, value); }
        public void WriteChar(CharVector type, char[] value) { Write(type, value); }
        public void WriteDate(DateTagType type, DateTime value) { Write(type, value); }
        public void WriteDateTime(DateTimeTag2 type, DateTime value) { Write(type, value); }
        public void WriteDateTimeLong(DateTimeLongValue type, DateTime value) { Write(type, value); }
        public void WriteDouble(RealValue type, double value) { Write(type, value); }
        public void WriteDouble(DoubleArray type, double[] value) { Write(type, value); }
        public void WriteInt16(Int16DataType type, short value) { Write(type, value); }
        public void WriteInt16(Int16Array type, short[] value) { Write(type, value); }
        public void WriteInt32(IntVariable type, int value) { Write(type, value); }
        public void WriteInt32(IntArrayVariable type, int[] value) { Write(type, value); }
        public void WriteInt64(Int64DataType type, long value) { Write(type, value); }
        public void WriteInt64(Int64ArrayTag type, long[] value) { Write(type, value); }
        public void WriteLReal(RealDataType type, double value) { Write(type, value); }
        public void WriteLReal(DoubleArrayVariable type, double[] value) { Write(type, value); }
        public void WriteReal(RealValueType type, float value) { Write(type, value); }
        public void WriteReal(RealArray type, float[] value) { Write(type, value); }
        public void WriteS5Time(S5TimeType type, TimeSpan value) { Write(type, value); }
        public void WriteString(StringValue type, string value) { Write(type, value); }
        public void WriteTime(TimeValue type, TimeSpan value) { Write(type, value); }
        public void WriteTimeOfDay(TimeOfDayValueType type, TimeSpan value) { Write(type, value); }
        public void WriteUInt16(WordTag2 type, ushort value) { Write(type, value); }
        public void WriteUInt16(WordArray type, ushort[] value) { Write(type, value); }
        public void WriteUInt32(DWordValueType type, uint value) { Write(type, value); }
        public void WriteUInt32(DWordArray type, uint[] value) { Write(type, value); }
        public void WriteUInt64(LWordType type, ulong value) { Write(type, value); }
        public void WriteUInt64(WordVector type, ulong[] value) { Write(type, value); }

        /// <summary>
        /// A string is written with its own length as the declared one.
        /// </summary>
        public void WriteString(string address, string value)
        {
            Write(PlcDataType.String, address, value, (value ?? String.Empty).Length);
        }

        protected abstract PlcConnectionBase CreateChannel();

        protected abstract IEnumerable<Object> ReadNodesCore(IEnumerable<ScopeNode> nodes);

        protected abstract void WriteNodesCore(IEnumerable<ScopeNode> nodes);

        protected virtual ScopeNode CreateNode(DynamicRecord instance)
        {
            return new RecordGroupNode(instance);
        }

        protected virtual ScopeNode CreateNode(PlcTag type)
        {
            return new TagPageSource(type);
        }

        protected virtual ScopeNode CreateNode(PlcTag type, IPlcVariable value)
        {
            return new TagGroup(type, value);
        }

        /// <summary>
        /// Builds the channel on first use and connects it.
        /// </summary>
        protected virtual void OpenCore()
        {
            if (channel == null)
            {
                channel = CreateChannel();
            }

            ConnectCore();
        }

        /// <summary>
        /// The channel's Shutdown step is its connect.
        /// </summary>
        protected virtual void ConnectCore()
        {
            State = ConnectionState.Working;
            status.CopyFrom(channel.Shutdown());
            State = status.GetResult() == ErrorCode2.Success ? ConnectionState.Connected : ConnectionState.Faulted;

            if (state == ConnectionState.Connected)
            {
                status.SetResult(ErrorCode2.None);
            }
        }

        /// <summary>
        /// The channel's Open step is its disconnect.
        /// </summary>
        protected virtual void CloseCore()
        {
            if (channel != null)
            {
                status.CopyFrom(channel.Open());

                if ((int)status.GetResult() > 0)
                {
                    status.SetResult(ErrorCode2.None);
                }
            }
        }

        protected void DenyIfIsDisposed()
        {
            if (isDisposed)
            {
                throw new ObjectDisposedException(GetType().Name);
            }
        }

        protected void DenyIfFaulted()
        {
            if (state == ConnectionState.Faulted)
            {
                throw status.ToPlcError();
            }
        }

        private object Read(PlcDataType dataType, string address)
        {
            return ReadValues(new PlcTag[] { PlcTag.Create(dataType, address) })[0];
        }

        private object Read(PlcDataType dataType, string address, int count)
        {
            return ReadValues(new PlcTag[] { PlcTag.Create(dataType, address, count) })[0];
        }

        private void Write(PlcTag type, object value)
        {
            var node = CreateNode(type);
            node.SetValue(value);
            WriteNodes(new ScopeNode[] { node });
        }

        private void Write(PlcDataType dataType, string address, object value)
        {
            var node = CreateNode(PlcTag.Create(dataType, address));
            node.SetValue(value);
            WriteNodes(new ScopeNode[] { node });
        }

        private void Write(PlcDataType dataType, string address, object values, int count)
        {
            var node = CreateNode(PlcTag.Create(dataType, address, count));
            node.SetValue(values);
            WriteNodes(new ScopeNode[] { node });
        }

        private object[] ReadNodes(ScopeNode[] nodes)
        {
            DenyIfIsDisposed();

            lock (syncRoot)
            {
                DenyIfNotOpened();
                var values = ReadNodesCore(nodes).ToArray();
                ThrowIfFailed();
                return values;
            }
        }

        private void WriteNodes(ScopeNode[] nodes)
        {
            DenyIfIsDisposed();

            lock (syncRoot)
            {
                DenyIfNotOpened();
                WriteNodesCore(nodes);
                ThrowIfFailed();
            }
        }

        /// <summary>
        /// Reading or writing before Open, or after Close, fails as NotConnected.
        /// </summary>
        private void DenyIfNotOpened()
        {
            if (state == ConnectionState.None || state == ConnectionState.Closed)
            {
                status.SetResult(ErrorCode2.NotConnected);
                throw status.ToPlcError();
            }
        }

        private void ThrowIfFailed()
        {
            PlcConnectionEvents.ThrowIfFailed(this);
        }

        private void RaiseStateEvents(ConnectionState oldState, ConnectionState newState)
        {
            var handler = StateChanged;

            if (handler != null)
                handler(this, new BoundsEventArgs(oldState, newState));

            switch (newState)
            {
                case ConnectionState.Connected:
                    Raise(Connected);
                    break;
                case ConnectionState.Offline:
                    Raise(Disconnected);
                    break;
                case ConnectionState.Faulted:
                    Raise(Faulted);
                    break;
                case ConnectionState.Closed:
                    Raise(Closed);
                    break;
            }
        }

        private void Raise(EventHandler handler)
        {
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
