/*
 * Simulates a controller connection by keeping one growable in-memory byte buffer per operand,
 * created on first use. Reads and writes sort the requested nodes by address, bucket them by
 * operand and then by start byte, and process the operand buckets in parallel against each
 * operand's buffer. Each node's failure is recorded on that node's own status and copied to the
 * status for its type, so one bad value doesn't stop the rest. Closing runs through the locked
 * operation path, which empties all buffers and updates the connection state and status.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using WelveTia.Advanced;

namespace PlcAccess
{
    /// <summary>
    /// Opening and connecting do no work here, because the buffers appear only when a read or write
    /// first touches an operand.
    /// </summary>
    internal sealed class MemoryBackedPlcConnection : PlcDeviceConnection
    {
        /// <summary>
        /// Holds one buffer per operand. It is changed only under syncRoot and emptied on close, so
        /// any later access starts from fresh, empty buffers.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Dictionary<PlcOperand, MemoryStream> streams;

        /// <summary>
        /// Guards the stream dictionary and serializes every operation run through Execute,
        /// including the state changes made there.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Object syncRoot;

        public MemoryBackedPlcConnection(LocalPlcDevice device)
            : base(device)
        {
            streams = new Dictionary<PlcOperand, MemoryStream>();
            syncRoot = new Object();
        }

        public override Boolean IsConnected
        {
            get
            {
                // Runs the disposal check before reading State. Both DeviceConnected and
                // UnitsConnected count as connected.
                DenyIfIsDisposed();
                return State == ConnectionState.DeviceConnected || State == ConnectionState.UnitsConnected;
            }
        }

        protected override void CloseCore()
        {
            // Goes through Execute so that clearing happens under the same lock as stream lookups,
            // and the state and status are updated as for any other operation.
            Execute(new PlcOperation(ClearStreams));
        }

        /// <summary>
        /// There is no device to reach, since GetStream creates buffers on demand.
        /// </summary>
        protected override void ConnectCore()
        {
        }

        protected override DeviceConnectionBase CreateChannel()
        {
            return new PlcCachedProvider(this);
        }

        protected override void OpenCore()
        {
        }

        /// <summary>
        /// Returns the operand's buffer, creating it if absent and growing it to at least size
        /// bytes. It never shrinks: a buffer of length 8 asked for 12 becomes 12, while one asked
        /// for 4 stays at 8 and keeps its data.
        /// </summary>
        private Stream GetStream(PlcOperand operand, Int32 size)
        {
            MemoryStream by = null;
            lock (syncRoot)
            {
                if (!streams.TryGetValue(operand, out by))
                {
                    by = new MemoryStream();
                    streams.Add(operand, by);
                }
                if (by.Length < size)
                {
                    by.SetLength(size);
                }
            }
            // The stream is handed out after the lock is released, so callers use it without
            // holding syncRoot.
            return by;
        }

        /// <summary>
        /// Runs an operation under syncRoot and records its outcome in Status instead of throwing.
        /// Success is reported as NoError, and any exception becomes General with the exception
        /// attached.
        /// </summary>
        private void Execute(PlcOperation operation)
        {
            lock (syncRoot)
            {
                // A connecting or disconnected connection is moved to DeviceConnected before the
                // operation runs, so the first operation also establishes the connection.
                if (State == ConnectionState.DeviceConnecting || State == ConnectionState.DeviceDisconnected)
                {
                    State = ConnectionState.DeviceConnected;
                }
                PlcStatusCode by = PlcStatusCode.NoError;
                Exception ex = null;
                try
                {
                    by = operation();
                    if (by == PlcStatusCode.Success)
                    {
                        by = PlcStatusCode.NoError;
                    }
                }
                catch (Exception on)
                {
                    by = PlcStatusCode.General;
                    ex = on;
                }
                finally
                {
                    // From either connected state it becomes UnitsConnected while IsConnected
                    // holds, otherwise DeviceDisconnected. All other states are left unchanged.
                    switch (State)
                    {
                        case ConnectionState.DeviceConnected:
                        case ConnectionState.UnitsConnected:
                            if (IsConnected)
                            {
                                State = ConnectionState.UnitsConnected;
                            }
                            else
                            {
                                State = ConnectionState.DeviceDisconnected;
                            }
                            break;
                    }
                    // Status is overwritten on every operation, with error code zero and no type,
                    // so it reflects only the latest call.
                    PlcStatus @or = Status;
                    @or.SetCode(by);
                    @or.SetErrorCode(0);
                    @or.SetException(ex);
                    @or.SetType(null);
                }
            }
        }

        private PlcBinaryReader CreateReader(PlcOperand operand, Int32 size)
        {
            return new PlcBinaryReader(GetStream(operand, size));
        }

        private PlcWriter CreateWriter(PlcOperand operand, Int32 size)
        {
            return new PlcWriter(GetStream(operand, size));
        }

        /// <summary>
        /// Copies the node's status onto the status kept for the node's type, which makes per-value
        /// results visible through GetStatus.
        /// </summary>
        private void UpdateStatus(DataNode node)
        {
            PlcStatus by = node.Status;
            GetStatus(node.GetPlcType()).CopyFrom(by);
        }

        protected override IEnumerable<Object> ReadNodesCore(IEnumerable<DataNode> nodes)
        {
            // Nodes are sorted by address and grouped by operand, then sorted and grouped by start
            // byte within each operand. Each byte bucket becomes (start byte, largest size among
            // its nodes, nodes), and each operand becomes (operand, lowest start, highest start
            // plus size, buckets). For example, byte 0 with sizes 4 and 2 plus byte 10 with size 2
            // gives buckets (0,4) and (10,2) and an end of 12, so the buffer is grown to 12 bytes.
            nodes.Select(k => new
            {
                Node = k,
                Type = k.GetPlcType()
            }).Select(k => new
            {
                Item = k,
                Address = k.Type.Address
            }).Select(k => new
            {
                Item = k,
                Operand = k.Address.Operand
            }).OrderBy(k => k.Item.Address)
            .GroupBy(k => k.Operand, k => k.Item.Item.Node)
            .Select(k => new Pair2<IGrouping<PlcOperand, DataNode>, IEnumerable<Triple<Int32, Int32, IGrouping<Int32, DataNode>>>>(
                k,
                k.Select(j => new
                {
                    Node = j,
                    Type = j.GetPlcType()
                }).Select(j => new
                {
                    Item = j,
                    Address = j.Type.Address
                }).OrderBy(j => j.Address.ByteNumber)
                .GroupBy(j => j.Address.ByteNumber, j => j.Item.Node)
                .Select(j => new Triple<Int32, Int32, IGrouping<Int32, DataNode>>(
                    j.Key,
                    j.Max(i => i.GetPlcType().Size),
                    j))))
            .Select(k => new Quadruple<PlcOperand, Int32, Int32, IEnumerable<Triple<Int32, Int32, IGrouping<Int32, DataNode>>>>(
                k.First().Key,
                k.Second().Min(j => j.First()),
                k.Second().Max(j => j.First() + j.Second()),
                k.Second()))
            .AsParallel().ForAll(ReadGroup);
            // ForAll blocks until every group is done, so these source objects already hold the
            // read values. The returned sequence is lazy and enumerates nodes a second time.
            return nodes.Select(k => k.GetSourceObject());
        }

        /// <summary>
        /// Uses the same grouping as ReadNodesCore, so a write grows each operand buffer to the
        /// same end offset that reading those nodes would need.
        /// </summary>
        protected override void WriteNodesCore(IEnumerable<DataNode> nodes)
        {
            nodes.Select(k => new
            {
                Node = k,
                Type = k.GetPlcType()
            }).Select(k => new
            {
                Item = k,
                Address = k.Type.Address
            }).Select(k => new
            {
                Item = k,
                Operand = k.Address.Operand
            }).OrderBy(k => k.Item.Address)
            .GroupBy(k => k.Operand, k => k.Item.Item.Node)
            .Select(k => new Pair2<IGrouping<PlcOperand, DataNode>, IEnumerable<Triple<Int32, Int32, IGrouping<Int32, DataNode>>>>(
                k,
                k.Select(j => new
                {
                    Node = j,
                    Type = j.GetPlcType()
                }).Select(j => new
                {
                    Item = j,
                    Address = j.Type.Address
                }).OrderBy(j => j.Address.ByteNumber)
                .GroupBy(j => j.Address.ByteNumber, j => j.Item.Node)
                .Select(j => new Triple<Int32, Int32, IGrouping<Int32, DataNode>>(
                    j.Key,
                    j.Max(i => i.GetPlcType().Size),
                    j))))
            .Select(k => new Quadruple<PlcOperand, Int32, Int32, IEnumerable<Triple<Int32, Int32, IGrouping<Int32, DataNode>>>>(
                k.First().Key,
                k.Second().Min(j => j.First()),
                k.Second().Max(j => j.First() + j.Second()),
                k.Second()))
            .AsParallel().ForAll(WriteGroup);
        }

        /// <summary>
        /// Takes no lock of its own. Its only caller is CloseCore, which runs it through Execute
        /// while syncRoot is held.
        /// </summary>
        private PlcStatusCode ClearStreams()
        {
            streams.Clear();
            return PlcStatusCode.NoError;
        }

        private void ReadGroup(Quadruple<PlcOperand, Int32, Int32, IEnumerable<Triple<Int32, Int32, IGrouping<Int32, DataNode>>>> group)
        {
            // A single reader over the operand's buffer, sized to the group's end offset, serves
            // every byte bucket of that operand.
            PlcBinaryReader cip = CreateReader(group.GetFirst(), group.GetThird());
            group.GetFourth().AsParallel().ForAll(delegate (Triple<Int32, Int32, IGrouping<Int32, DataNode>> k)
            {
                lock (cip)
                foreach (DataNode i in k.Third())
                {
                    // Each node is handled on its own. ArgumentException and its subclasses become
                    // RangeError, InvalidCastException becomes BadDataType, anything else becomes
                    // General, and the loop then moves on to the next node.
                    try
                    {
                        Object obj = cip.ReadValue(i.GetPlcType());
                        // A null result leaves the node's source object untouched.
                        if (obj != null)
                        {
                            Boolean flag = false;
                            // An existing array is filled in place so the caller's reference stays
                            // valid. Only the shorter length is copied: 5 values into a 3-element
                            // array copies 3, and 2 values into it leave its last element
                            // unchanged.
                            if (i.GetPlcType().IsArray)
                            {
                                Array array = i.GetSourceObject() as Array;
                                if (array != null)
                                {
                                    Array array2 = (Array)obj;
                                    Int32 num = Math.Min(array2.Length, array.Length);
                                    Array.Copy(array2, array, num);
                                    flag = true;
                                }
                            }
                            // Non-array values, and arrays with no existing target, replace the
                            // node's source object.
                            if (!flag)
                            {
                                i.SetSourceObject(obj);
                            }
                        }
                    }
                    catch (ArgumentException ex)
                    {
                        i.Status.SetCode(PlcStatusCode.RangeError);
                        i.Status.SetException(ex);
                    }
                    catch (InvalidCastException ex2)
                    {
                        i.Status.SetCode(PlcStatusCode.BadDataType);
                        i.Status.SetException(ex2);
                    }
                    catch (Exception ex3)
                    {
                        i.Status.SetCode(PlcStatusCode.General);
                        i.Status.SetException(ex3);
                    }
                    // Runs for every node, whether it succeeded or failed, after its status is
                    // set.
                    UpdateStatus(i);
                }
            });
        }

        private void WriteGroup(Quadruple<PlcOperand, Int32, Int32, IEnumerable<Triple<Int32, Int32, IGrouping<Int32, DataNode>>>> group)
        {
            // A single writer over the operand's buffer, which is grown to the group's end offset
            // before any value is written.
            PlcWriter cip = CreateWriter(group.GetFirst(), group.GetThird());
            group.GetFourth().AsParallel().AsOrdered().ForAll(delegate (Triple<Int32, Int32, IGrouping<Int32, DataNode>> k)
            {
                lock (cip)
                foreach (DataNode i in k.Third())
                {
                    try
                    {
                        // Failures are classified the same way as in ReadGroup.
                        cip.WriteValue(i.GetPlcType(), i.GetSourceObject());
                    }
                    catch (ArgumentException ex)
                    {
                        i.Status.SetCode(PlcStatusCode.RangeError);
                        i.Status.SetException(ex);
                    }
                    catch (InvalidCastException ex2)
                    {
                        i.Status.SetCode(PlcStatusCode.BadDataType);
                        i.Status.SetException(ex2);
                    }
                    catch (Exception ex3)
                    {
                        i.Status.SetCode(PlcStatusCode.General);
                        i.Status.SetException(ex3);
                    }
                    UpdateStatus(i);
                }
            });
        }

        /// <summary>
        /// The operation that Execute runs. Its returned code becomes the connection's status code.
        /// </summary>
        private delegate PlcStatusCode PlcOperation();
    }
}
