/*
 * Simulates a PLC connection entirely in memory, with one growable MemoryStream per operand that
 * is created on first access and discarded on close. Reads and writes group the requested nodes by
 * operand, then by starting byte number, and work out one byte range per operand. Each operand's
 * stream is sized to cover that range, and its blocks are processed in parallel. A failure on one
 * node is recorded in that node's status rather than thrown, and each node's status is then copied
 * to the status that GetStatus returns for its type. A single lock object guards the memory
 * dictionary, the state changes around close, and every positioned read or write on a shared
 * stream.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

namespace WelveTia.Advanced
{
    /// <summary>
    /// Connecting and opening do no work here, so the only state this connection owns is the
    /// per-operand memory, which lives until CloseCore clears it.
    /// </summary>
    public class VirtualDeviceConnection : PlcDeviceConnection
    {
        /// <summary>
        /// Both fields must exist before any read, write or close, because every memory access and
        /// every state change locks memoriesSyncRoot.
        /// </summary>
        public VirtualDeviceConnection(VirtualDevice device) : base(device)
        {
            memories = new Dictionary<PlcOperand, MemoryStream>();
            memoriesSyncRoot = new object();
        }

        /// <summary>
        /// Reports true for both Connecting and Connected, so a connection still marked Connecting
        /// already counts as connected; DenyIfIsDisposed runs before the state is examined.
        /// </summary>
        public override bool IsConnected
        {
            get
            {
                DenyIfIsDisposed();
                return State == PlcDeviceConnectionState.Connecting || State == PlcDeviceConnectionState.Connected;
            }
        }

        /// <summary>
        /// Closing discards every operand's memory, so values written before a close are not seen
        /// by reads after it; state and Status are updated by ExecuteAsStateDependentCallback.
        /// </summary>
        protected override void CloseCore() => ExecuteAsStateDependentCallback(() => CloseCoreCallback());
        protected override void ConnectCore()
        {
        }

        protected override PlcDeviceConnectionChannel CreateChannel() => new VirtualDeviceChannel(this);

        protected override void OpenCore() { }

        /// <summary>
        /// Gets virtual memory by specified PLC operand and required size.
        /// </summary>
        /// <param name="operand">The PLC operand.</param>
        /// <param name="requiredSize">The required size.</param>
        /// <returns>Stream of virtual memory.</returns>
        private Stream GetMemory(PlcOperand operand, int requiredSize)
        {
            MemoryStream memory = null;
            lock (memoriesSyncRoot)
            {
                // Memory is created lazily per operand, and a new MemoryStream extended by
                // SetLength is zero-filled, so the first read of an operand yields zero bytes.
                if (!memories.TryGetValue(operand, out memory))
                {
                    memory = new MemoryStream();
                    memories.Add(operand, memory);
                }

                // The stream only grows: with a current length of 4, a requiredSize of 10 makes it
                // 10 bytes, while a requiredSize of 2 leaves it at 4.
                if (memory.Length < requiredSize)
                    memory.SetLength(requiredSize);
            }

            // The stream is returned after the lock is released, so callers that move its position
            // lock memoriesSyncRoot again for each access.
            return memory;
        }

        /// <summary>
        /// Executes specified callback and dependes on how connection object processes it changes own state and status.
        /// </summary>
        /// <param name="callback">The callback.</param>
        private void ExecuteAsStateDependentCallback(StatusOperation callback)
        {
            // Uses the same lock as GetMemory, so a close cannot clear the dictionary while a
            // packet is fetching or resizing a stream.
            lock (memoriesSyncRoot)
            {
                // Opened and Disconnected become Connecting while the callback runs; any other
                // state is left as it is.
                if (State == PlcDeviceConnectionState.Opened || State == PlcDeviceConnectionState.Disconnected)
                    State = PlcDeviceConnectionState.Connecting;

                PlcStatusCode status = PlcStatusCode.NoError;
                Exception exception = null;
                try
                {
                    status = callback();
                    // Success and NoError are treated alike, so a successful callback is always
                    // recorded as NoError.
                    if (status == PlcStatusCode.Success)
                        status = PlcStatusCode.NoError;
                }
                catch (Exception exc)
                {
                    // Any exception becomes the General code, with the exception kept as the inner
                    // exception, so the caller of CloseCore sees a status instead of a throw.
                    status = PlcStatusCode.General;
                    exception = exc;
                } // suppress any exceptions
                finally
                {
                    // Only the Connecting and Connected states are resolved after the callback,
                    // using IsConnected to choose between Connected and Disconnected; other states
                    // stay unchanged.
                    switch (State)
                    {
                        case PlcDeviceConnectionState.Connecting:
                        case PlcDeviceConnectionState.Connected:
                            State = IsConnected ? PlcDeviceConnectionState.Connected : PlcDeviceConnectionState.Disconnected;
                            break;
                    }

                    // The connection's Status is overwritten on every call: the code and inner
                    // exception come from the callback, the socket code is reset to 0, and the
                    // type is cleared.
                    PlcStatus ps = Status;
                    ps.SetCode(status);
                    ps.SetSocketCode(0);
                    ps.SetInnerException(exception);
                    ps.SetType(null);
                }
            }
        }


        /// <summary>
        /// Provides PLC memory accessor to get operand virtual value.
        /// </summary>
        /// <param name="operand">The PLC operand.</param>
        /// <param name="requiredSize">The required size.</param>
        /// <returns>The accessor object.</returns>
        private PlcDataReader GetMemoryAccessor(PlcOperand operand, int requiredSize) =>
            new PlcDataReader(GetMemory(operand, requiredSize));

        /// <summary>
        /// Provides PLC memory writer to set operand virtual value.
        /// </summary>
        /// <param name="operand">The PLC operand.</param>
        /// <param name="requiredSize">The required size.</param>
        /// <returns>The writer object.</returns>
        private PlcWriter GetMemoryWriter(PlcOperand operand, int requiredSize) =>
            new PlcWriter(GetMemory(operand, requiredSize));

        /// <summary>
        /// Copies the node's final status to the status that GetStatus returns for the node's type;
        /// it is called after every node is read or written, whether or not that node failed.
        /// </summary>
        private void ReadNode(PlcDataNode node)
        {
            PlcStatus status = node.Status;
            GetStatus(node.Type).CopyFrom(status);
        }

        /// <summary>
        /// Nodes of the same operand become one packet. Within a packet, nodes sharing a start byte
        /// form one block whose Length is the largest Size among them. For example, nodes at byte 0
        /// with size 2, byte 0 with size 4 and byte 6 with size 2 give blocks (0, 4) and (6, 2),
        /// with Start 0 and End 8. Packets run in parallel through PLINQ.
        /// </summary>
        protected override IEnumerable<object> ReadNodesCore(IEnumerable<PlcDataNode> nodes)
        {
            (from packet in
                 (from grp in
                      (from n in
                           (from n in nodes
                            select new { Item = n, Type = n.Type })
                       select new { Item = n.Item, Type = n.Type, Address = n.Type.Address })
                  orderby grp.Address
                  select grp)
                 .GroupBy(e => e.Address.Operand,
                          e => e.Item)
                 .Select(e => new
                 {
                     Operand = e.Key,
                     DataBlocks = e
                        .Select(n => new
                        {
                            Item = n,
                            Address = n.Type.Address
                        })
                        .OrderBy(n => n.Address.ByteNumber)
                        .GroupBy(n => n.Address.ByteNumber,
                                 n => n.Item,
                                 (start, nblocks) => new
                                 {
                                     Address = start,
                                     Length = nblocks.Max(nb => nb.Type.Size),
                                     Items = nblocks
                                 })

                 })
             select new
             {
                 // End is one past the last byte any block covers, which is the stream length
                 // needed to hold all of them.
                 packet.Operand,
                 Start = packet.DataBlocks.Min(e => e.Address),
                 End = packet.DataBlocks.Max(e => e.Address + e.Length),
                 packet.DataBlocks
             })
            .AsParallel()
            .ForAll(packet => ReadPacket(packet.Operand, packet.Start, packet.End, packet.DataBlocks));

            // The returned sequence is lazy, so each value is taken from its node when the caller
            // enumerates it, after ForAll has finished every packet.
            return nodes.Select(node => node.Value);
        }

        /// <summary>
        /// Writes by specified PLC nodes.
        /// </summary>
        /// <param name="nodes">PLC nodes.</param>
        protected override void WriteNodesCore(IEnumerable<PlcDataNode> nodes)
        {
            (from packet in
                 (from grp in nodes.Select(
                             n => new
                             {
                                 Node = n,
                                 n.Type,
                                 Address = n.Type.Address
                             }
                          )
                  orderby grp.Address
                  select grp)
                 .GroupBy(e => e.Address.Operand,
                          e => e.Node)
                 .Select(e => new
                 {
                     Operand = e.Key,
                     DataBlocks = e.Select(
                         n => new
                         {
                             Node = n,
                             Address = n.Type.Address
                         })
                         .OrderBy(n => n.Address.ByteNumber)
                         .GroupBy(n => n.Address.ByteNumber,
                                  n => n.Node,
                                  (start, nblocks) => new
                                  {
                                      Address = start,
                                      Length = nblocks.Max(nb => nb.Type.Size),
                                      Items = nblocks
                                  }
                                 )
                 })
             select new
             {
                 // Same packet and block layout as ReadNodesCore; End is passed on as the memory
                 // size the operand must reach before writing.
                 packet.Operand,
                 Start = packet.DataBlocks.Min(e => e.Address),
                 End = packet.DataBlocks.Max(e => e.Address + e.Length),
                 packet.DataBlocks
             })
            .AsParallel()
            .ForAll(packet => WritePacket(packet.Operand, packet.Start, packet.End, packet.DataBlocks));
        }

        /// <summary>
        /// Drops every operand stream, so the next access to any operand starts again from a
        /// zero-filled buffer.
        /// </summary>
        private PlcStatusCode CloseCoreCallback()
        {
            memories.Clear();

            return PlcStatusCode.NoError;
        }

        private void ReadPacket(PlcOperand operand, int startByteNumber, int endByteNumber, IEnumerable<dynamic> dataBlocks)
        {
            // Makes sure the operand's stream is at least endByteNumber bytes long before any
            // block of the packet is read.
            var accessor = GetMemoryAccessor(operand, endByteNumber);

            // Blocks of one packet run in parallel over a shared accessor and stream, while the
            // nodes inside a block are handled in order.
            dataBlocks.AsParallel()
            .ForAll(dataBlock =>
            {
                foreach (PlcDataNode node in dataBlock.Items)
                {
                    object value;
                    // The stream position is shared, so each positioned read runs under the lock.
                    lock (memoriesSyncRoot)
                        value = accessor.ReadPlcValue(node.Type);
                    // A null value leaves node.Value untouched; only the status copy below still
                    // runs.
                    if (value != null)
                    {
                        try
                        {
                            // Array nodes keep their own array instance and receive elements up to
                            // the shorter length: a 5-element read into a 3-element array copies
                            // the first 3, and a 2-element read into a 3-element array leaves the
                            // last element as it was.
                            if (node.Type.IsArray)
                            {
                                Array dsa = (Array)node.Value;
                                Array ssa = (Array)value;
                                int length = Math.Min(ssa.Length, dsa.Length);
                                Array.Copy(ssa, dsa, length);
                            }
                            else
                            {
                                node.Value = value;
                            }
                        }
                        catch (ArgumentException ae)
                        {
                            // Copy and assignment failures are kept on the node's status rather
                            // than thrown, so the remaining nodes of the block are still
                            // processed.
                            node.Status.SetCode(PlcStatusCode.RangeError);
                            node.Status.SetInnerException(ae);
                        }
                        catch (InvalidCastException ice)
                        {
                            node.Status.SetCode(PlcStatusCode.BadDataType);
                            node.Status.SetInnerException(ice);
                        }
                        catch (Exception ex)
                        {
                            node.Status.SetCode(PlcStatusCode.General);
                            node.Status.SetInnerException(ex);
                        }

                    }
                    // Runs for every node, including nodes whose read value was null and nodes
                    // whose assignment failed.
                    ReadNode(node);
                }
            });
        }

        private void WritePacket(PlcOperand operand, int startByteNumber, int endByteNumber, IEnumerable<dynamic> dataBlocks)
        {
            // The writer wraps the operand's stream, which has already been grown to at least
            // endByteNumber bytes before any block is written.
            PlcWriter writer = GetMemoryWriter(operand, endByteNumber);
            dataBlocks.AsParallel().AsOrdered()
                .ForAll(
                    dataBlock =>
                    {
                        foreach (PlcDataNode node in dataBlock.Items)
                        {
                            // A write failure is recorded on that node's own status and the loop
                            // continues, so one bad value does not stop the remaining nodes.
                            try
                            {
                                // The stream position is shared, so each positioned write runs under the lock.
                                lock (memoriesSyncRoot)
                                    writer.WriteValue(node.Type, node.Value);
                            }
                            catch (ArgumentException ae)
                            {
                                node.Status.SetCode(PlcStatusCode.RangeError);
                                node.Status.SetInnerException(ae);
                            }
                            catch (InvalidCastException ice)
                            {
                                node.Status.SetCode(PlcStatusCode.BadDataType);
                                node.Status.SetInnerException(ice);
                            }
                            catch (Exception ex)
                            {
                                node.Status.SetCode(PlcStatusCode.General);
                                node.Status.SetInnerException(ex);
                            }

                            // The status is copied after every write, whether it succeeded or
                            // failed.
                            ReadNode(node);
                        }
                    });
        }

        /// <summary>
        /// Callback shape used by ExecuteAsStateDependentCallback; the status code it returns is
        /// stored in Status.
        /// </summary>
        private delegate PlcStatusCode StatusOperation();
        /// <summary>
        /// Holds one buffer per operand; entries are added on first access and removed only by
        /// CloseCoreCallback.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Dictionary<PlcOperand, MemoryStream> memories;
        /// <summary>
        /// Guards the dictionary, stream resizing, the state changes around close, and every
        /// positioned read or write on an operand stream.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private object memoriesSyncRoot;
    }
}
