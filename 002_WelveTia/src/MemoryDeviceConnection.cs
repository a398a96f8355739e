/*
 * Implements a device connection with no real device. Each memory block gets its own MemoryStream
 * in bufferManager, created on first use and grown to the length a request needs. Reads and writes
 * run the nodes through a LINQ pipeline that pairs each node with its tag and address, sorts by
 * address and groups by block. Blocks are then processed in parallel, and the node groups inside
 * each block run in parallel again, with one NodeReader or NodeWriter per block. Closing clears
 * all streams through Extensions, which also moves the connection state and records the outcome in
 * Status; _lock guards the dictionary and that state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Welrator.Advanced;

/// <summary>
/// 以内存流为存储的设备连接, 按存储块对节点分组并行读写
/// </summary>
internal sealed partial class MemoryDeviceConnection : PlcDeviceConnection
{
    #region Private Variables

    /// <summary>
    /// 每个存储块对应的数据流
    /// </summary>
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    Dictionary< BlockAddress, MemoryStream > bufferManager;

    /// <summary>
    /// bufferManager 与状态的锁
    /// </summary>
    [DebuggerBrowsable( DebuggerBrowsableState.Never )]
    readonly object _lock;

    #endregion

    public MemoryDeviceConnection( NetworkPlcDevice station ) : base( station ) {
        // No streams exist until a read or write touches a block, so a fresh connection holds no
        // data.
        bufferManager = new Dictionary<BlockAddress, MemoryStream>();
        _lock = new object();
    }

    /// <summary>
    /// 返回一个连接是否建立的状态
    /// </summary>
    public override bool IsConnected {
        get {
            // Checks DenyIfIsDisposed before reading State; Connected and Working both count as
            // connected, and any other state reports false.
            DenyIfIsDisposed();
            return State == ConnectionState.Connected || State == ConnectionState.Working;
        }
    }

    /// <summary>
    /// Closing clears every block's stream, so data written before Close is gone afterwards.
    /// Routing it through Extensions runs it under _lock and records the result in Status.
    /// </summary>
    protected override void CloseCore() { Extensions( new ConnectionAction( doCaching ) ); }

    /// <summary>
    /// Connecting and opening have nothing to reach, because all data lives in bufferManager.
    /// </summary>
    protected override void ConnectCore() { }

    protected override PlcConnectionBase CreateChannel() {
        // Channels are CachedDeviceSession instances that hold this connection.
        return new CachedDeviceSession( this );
    }

    protected override void OpenCore() { }

    /// <summary>
    /// 取得存储块的数据流, 必要时创建并扩展长度
    /// </summary>
    Stream stream( BlockAddress key, int dim ) {

        MemoryStream ms = null;
        // Lookup, creation and resizing happen under _lock, so concurrent callers never race on
        // the dictionary; the returned stream itself is used outside the lock.
        lock( _lock ) {
            if( !bufferManager.TryGetValue( key, out ms ) ) {
                ms = new MemoryStream();
                bufferManager.Add( key, ms );
            }

            // Streams only grow. At length 10, a dim of 16 sets the length to 16, while a dim of 8
            // leaves it at 10, so data beyond a smaller request survives.
            if( ms.Length < dim ) ms.SetLength( dim );
        }

        return ms;
    }

    /// <summary>
    /// 执行操作并更新连接状态
    /// </summary>
    void Extensions( ConnectionAction methodInvoker ) {

        lock( _lock ) {
            // An Offline or Closed connection is set to Connected before the action runs, so the
            // action never runs in either of those states.
            if( State == ConnectionState.Offline || State == ConnectionState.Closed ) State = ConnectionState.Connected;

            ErrorCode2 step = ErrorCode2.REACHED;
            Exception ex = null;
            try {
                step = methodInvoker();
                // CONTINUE counts as success and is stored as REACHED.
                if( step == ErrorCode2.CONTINUE ) step = ErrorCode2.REACHED;
            }
            catch( Exception ex2 ) {
                // Exceptions are caught and kept in Status instead of propagating, so callers must
                // inspect Status to see a failure.
                step = ErrorCode2.EXCEPTION;
                ex = ex2;
            }
            finally {
                // A Connected or Working state becomes Working while IsConnected still holds, and
                // Closed otherwise; other states are left as they are.
                switch( State ) {
                    case ConnectionState.Connected:
                    case ConnectionState.Working:
                        if( IsConnected ) State = ConnectionState.Working;
                        else State = ConnectionState.Closed;
                        break;
                }

                // Every call overwrites Status with the step result, error code zero, the caught
                // exception or null, and no data type.
                OperationStatus error = Status;
                error.SetResult( step );
                error.SetErrorCode( 0 );
                error.SetException( ex );
                error.SetDataType( null );
            }
        }
    }

    NodeReader s7Wrap( BlockAddress key, int dim ) {
        // The reader and the writer both wrap the block's stream, grown to at least dim bytes.
        return new NodeReader( stream( key, dim ) );
    }

    NodeWriter jectionS7Wrap( BlockAddress key, int dim ) {
        return new NodeWriter( stream( key, dim ) );
    }

    void setErrorCurrent( ScopeNode obj ) {
        OperationStatus error = obj.Status;
        // Copies a node's status onto the status kept for its data type.
        GetStatus( obj.GetDataType() ).CopyFrom( error );
    }

    protected override IEnumerable<object> ReadNodesCore( IEnumerable<ScopeNode> nodes ) {
        // Each node is paired with its tag, then its address, then its block. Entries are sorted
        // by address and grouped by block, with the node as the element. Each block group is then
        // shaped into a quadruple of block, two ints and indexed node groups, and ForAll returns
        // once every block has gone through staticCombineAndReadNodes. The delegates are cached in
        // DelegateCache's static fields on first use, so later calls reuse them.
        nodes
            .Select( DelegateCache.ReadNodeToTag ?? ( DelegateCache.ReadNodeToTag = DelegateCache.Instance.clq ) )
            .Select( DelegateCache.ReadTagToEntry ?? ( DelegateCache.ReadTagToEntry = DelegateCache.Instance.clq ) )
            .Select( DelegateCache.ReadEntryToGroup ?? ( DelegateCache.ReadEntryToGroup = DelegateCache.Instance.clq ) )
            .OrderBy( DelegateCache.ReadGroupKey ?? ( DelegateCache.ReadGroupKey = DelegateCache.Instance.clq ) )
            .GroupBy(
                DelegateCache.ReadGroupStreamKey ?? ( DelegateCache.ReadGroupStreamKey = DelegateCache.Instance.clr ),
                DelegateCache.ReadGroupNode ?? ( DelegateCache.ReadGroupNode = DelegateCache.Instance.cls ) )
            .Select( DelegateCache.ReadGroupSequence ?? ( DelegateCache.ReadGroupSequence = DelegateCache.Instance.clq ) )
            .Select( DelegateCache.ReadGroupOutput ?? ( DelegateCache.ReadGroupOutput = DelegateCache.Instance.clq ) )
            .AsParallel()
            .ForAll( staticCombineAndReadNodes );

        // Values come back in the input order of nodes. Select defers the projection until the
        // caller enumerates it, which is after all blocks were read.
        return nodes.Select( DelegateCache.ReadNodeValue ?? ( DelegateCache.ReadNodeValue = DelegateCache.Instance.clu ) );
    }

    protected override void WriteNodesCore( IEnumerable<ScopeNode> nodes ) {
        // Shapes the nodes exactly as the read path does, using the write-side delegates, and
        // returns once every block has gone through staticCombineAndWriteNodes.
        nodes
            .Select( DelegateCache.WriteNodeToTag ?? ( DelegateCache.WriteNodeToTag = DelegateCache.Instance.clt ) )
            .Select( DelegateCache.WriteTagToEntry ?? ( DelegateCache.WriteTagToEntry = DelegateCache.Instance.clt ) )
            .Select( DelegateCache.WriteEntryToGroup ?? ( DelegateCache.WriteEntryToGroup = DelegateCache.Instance.clt ) )
            .OrderBy( DelegateCache.WriteGroupKey ?? ( DelegateCache.WriteGroupKey = DelegateCache.Instance.clt ) )
            .GroupBy(
                DelegateCache.WriteGroupStreamKey ?? ( DelegateCache.WriteGroupStreamKey = DelegateCache.Instance.clv ),
                DelegateCache.WriteGroupNode ?? ( DelegateCache.WriteGroupNode = DelegateCache.Instance.clw ) )
            .Select( DelegateCache.WriteGroupSequence ?? ( DelegateCache.WriteGroupSequence = DelegateCache.Instance.clt ) )
            .Select( DelegateCache.WriteGroupOutput ?? ( DelegateCache.WriteGroupOutput = DelegateCache.Instance.clt ) )
            .AsParallel()
            .ForAll( staticCombineAndWriteNodes );
    }

    /// <summary>
    /// 清空所有数据流
    /// </summary>
    ErrorCode2 doCaching() {
        // Runs from CloseCore inside Extensions, which holds _lock, so clearing cannot interleave
        // with stream(). Afterwards every block starts again from an empty stream.
        bufferManager.Clear();
        return ErrorCode2.REACHED;
    }

    /// <summary>
    /// 并行读取一个存储块内的各组节点
    /// </summary>
    void staticCombineAndReadNodes( Quadruple<BlockAddress, int, int, IEnumerable<Triple<int, int, IGrouping<int, ScopeNode>>>> group ) {
        // Each block gets its own ReadContext with one reader over its stream, sized by the
        // quadruple's third value. The block's node groups then run in parallel through
        // context.clz, all sharing that one reader.
        ReadContext context = new ReadContext();
        context.owner = this;
        context.reader = s7Wrap( group.GetFirst(), group.GetThird() );
        group.GetFourth().AsParallel().ForAll( context.clz );
    }

    /// <summary>
    /// 按顺序并行写入一个存储块内的各组节点
    /// </summary>
    void staticCombineAndWriteNodes( Quadruple<BlockAddress, int, int, IEnumerable<Triple<int, int, IGrouping<int, ScopeNode>>>> group ) {
        // Mirrors the read path: one OrderedWriteState holds a single writer over the block's
        // stream, and the block's node groups run in parallel through state.ckf, all writing
        // through that writer.
        OrderedWriteState state = new OrderedWriteState();
        state.owner = this;
        state.writer = jectionS7Wrap( group.GetFirst(), group.GetThird() );
        group.GetFourth().AsParallel().AsOrdered().ForAll( state.ckf );
    }

    private sealed partial class OrderedWriteState {
        /// <summary>
        /// Per-block state for writes: the block's writer and the connection that owns it.
        /// </summary>
        public NodeWriter writer;
        public MemoryDeviceConnection owner;
    }

    [Serializable]
    private sealed partial class DelegateCache {
        public static Func<ScopeNode, Pair6<ScopeNode, PlcTag>> ReadNodeToTag;
        public static Func<Pair6<ScopeNode, PlcTag>, Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>> ReadTagToEntry;
        public static Func<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, Pair2<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, BlockAddress>> ReadEntryToGroup;
        public static Func<Pair2<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, BlockAddress>, PlcAddress2> ReadGroupKey;
        public static Func<Pair2<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, BlockAddress>, BlockAddress> ReadGroupStreamKey;
        public static Func<Pair2<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, BlockAddress>, ScopeNode> ReadGroupNode;
        public static Func<ScopeNode, Pair4<ScopeNode, PlcTag>> ReadNodeToEntry;
        public static Func<Pair4<ScopeNode, PlcTag>, KeyPair<Pair4<ScopeNode, PlcTag>, PlcAddress2>> ReadEntryToSorted;
        public static Func<KeyPair<Pair4<ScopeNode, PlcTag>, PlcAddress2>, int> ReadSortedIndex;
        public static Func<KeyPair<Pair4<ScopeNode, PlcTag>, PlcAddress2>, int> ReadSortedIndexAlt;
        public static Func<KeyPair<Pair4<ScopeNode, PlcTag>, PlcAddress2>, ScopeNode> ReadSortedNode;
        public static Func<ScopeNode, int> ReadNodeIndex;
        public static Func<IGrouping<int, ScopeNode>, Triple<int, int, IGrouping<int, ScopeNode>>> ReadIndexedGroup;
        public static Func<IGrouping<BlockAddress, ScopeNode>, Pair<IGrouping<BlockAddress, ScopeNode>, IEnumerable<Triple<int, int, IGrouping<int, ScopeNode>>>>> ReadGroupSequence;
        public static Func<Triple<int, int, IGrouping<int, ScopeNode>>, int> ReadIndexedKey;
        public static Func<Triple<int, int, IGrouping<int, ScopeNode>>, int> ReadIndexedKeyAlt;
        public static Func<Pair<IGrouping<BlockAddress, ScopeNode>, IEnumerable<Triple<int, int, IGrouping<int, ScopeNode>>>>, Quadruple<BlockAddress, int, int, IEnumerable<Triple<int, int, IGrouping<int, ScopeNode>>>>> ReadGroupOutput;
        public static Func<ScopeNode, object> ReadNodeValue;
        public static Func<ScopeNode, Pair6<ScopeNode, PlcTag>> WriteNodeToTag;
        public static Func<Pair6<ScopeNode, PlcTag>, Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>> WriteTagToEntry;
        public static Func<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, Pair2<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, BlockAddress>> WriteEntryToGroup;
        public static Func<Pair2<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, BlockAddress>, PlcAddress2> WriteGroupKey;
        public static Func<Pair2<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, BlockAddress>, BlockAddress> WriteGroupStreamKey;
        public static Func<Pair2<Pair3<Pair6<ScopeNode, PlcTag>, PlcAddress2>, BlockAddress>, ScopeNode> WriteGroupNode;
        public static Func<ScopeNode, Pair4<ScopeNode, PlcTag>> WriteNodeToEntry;
        public static Func<Pair4<ScopeNode, PlcTag>, KeyPair<Pair4<ScopeNode, PlcTag>, PlcAddress2>> WriteEntryToSorted;
        public static Func<KeyPair<Pair4<ScopeNode, PlcTag>, PlcAddress2>, int> WriteSortedIndex;
        public static Func<KeyPair<Pair4<ScopeNode, PlcTag>, PlcAddress2>, int> WriteSortedIndexAlt;
        public static Func<KeyPair<Pair4<ScopeNode, PlcTag>, PlcAddress2>, ScopeNode> WriteSortedNode;
        public static Func<ScopeNode, int> WriteNodeIndex;
        public static Func<IGrouping<int, ScopeNode>, Triple<int, int, IGrouping<int, ScopeNode>>> WriteIndexedGroup;
        public static Func<IGrouping<BlockAddress, ScopeNode>, Pair<IGrouping<BlockAddress, ScopeNode>, IEnumerable<Triple<int, int, IGrouping<int, ScopeNode>>>>> WriteGroupSequence;
        public static Func<Triple<int, int, IGrouping<int, ScopeNode>>, int> WriteIndexedKey;
        public static Func<Triple<int, int, IGrouping<int, ScopeNode>>, int> WriteIndexedKeyAlt;
        public static Func<Pair<IGrouping<BlockAddress, ScopeNode>, IEnumerable<Triple<int, int, IGrouping<int, ScopeNode>>>>, Quadruple<BlockAddress, int, int, IEnumerable<Triple<int, int, IGrouping<int, ScopeNode>>>>> WriteGroupOutput;
        public static readonly DelegateCache Instance = new DelegateCache();
    }

    private sealed partial class ReadContext {
        /// <summary>
        /// Per-block state for reads: the block's reader and the connection that owns it.
        /// </summary>
        public NodeReader reader;
        public MemoryDeviceConnection owner;
    }

    /// <summary>
    /// Signature of the actions that Extensions runs; the returned code becomes the result stored
    /// in Status.
    /// </summary>
    private delegate ErrorCode2 ConnectionAction();
}
