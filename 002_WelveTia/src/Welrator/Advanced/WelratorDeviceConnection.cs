/*
 * Carries out the device's requests over a WelratorSession channel. Every operation goes through
 * Invoke, which takes SyncRoot, marks the connection Working and runs a callback on the session.
 * It then settles the state and copies the callback's result into the shared Status. Reads and
 * writes choose between one batched call for several nodes and a single-node call, then clear
 * positive result codes from Status. Writes first reject strings longer than their declared
 * length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lorvirix;

namespace Welrator.Advanced
{
    internal class WelratorDeviceConnection : PlcDeviceConnection
    {
        public WelratorDeviceConnection(WelratorDevice device)
            : base(device)
        {
            TraceLog.TraceConstruction<WelratorDeviceConnection>(Array.Empty<object>());
        }

        /// <summary>
        /// Returns null when the channel is not a WelratorSession, since the callback then never
        /// runs; otherwise it returns whatever the session wrote into size, which callers treat as
        /// an error code when negative.
        /// </summary>
        internal Int32? GetBlockSize(BlockAddress operand)
        {
            ArgumentGuard.ValidateNotNull(operand, "operand", false);

            DenyIfIsDisposed();
            DenyIfFaulted();

            Int32? size = null;

            using (var handle = new DeviceBatch(this))
            {
                Invoke(channel =>
                {
                    var status = channel.Read(operand, out size);

                    return status;
                });
            }

            return size;
        }

        /// <summary>
        /// Fills numbers through the session and returns the count it reports; -1 comes back
        /// unchanged if no session was there to run the callback.
        /// </summary>
        internal int ListDataBlocks(List<UInt16> numbers)
        {
            DenyIfIsDisposed();
            DenyIfFaulted();

            Int32 count = -1;

            using (var handle = new DeviceBatch(this))
            {
                Invoke(channel =>
                {
                    return channel.ReadWordList(numbers, out count);
                });
            }

            return count;
        }

        /// <summary>
        /// Reads the session's last error under SyncRoot; without a session it builds a fresh
        /// status set to NotConnected.
        /// </summary>
        internal OperationStatus GetConnectFailure()
        {
            lock (SyncRoot)
            {
                var channel = Channel as WelratorSession;

                if (channel != null)
                {
                    return channel.GetLastError();
                }
            }

            OperationStatus
            failure = new OperationStatus();
            failure.SetResult(ErrorCode2.NotConnected);
            return failure;
        }

        /// <summary>
        /// Returns null when no session ran the callback.
        /// </summary>
        internal IPlcInfo GetDeviceInfo()
        {
            DenyIfIsDisposed();
            DenyIfFaulted();

            ConfigurationSettings info = null;

            using (var handle = new DeviceBatch(this))
            {
                Invoke(channel =>
                {
                    return channel.ReadRecord(Device, out info);
                });
            }

            return info;
        }

        protected override PlcConnectionBase CreateChannel()
        {
            TraceLog.TraceCall<WelratorDeviceConnection>(StringTable.Get(1156712383), Array.Empty<object>());
            return new WelratorSession(this);
        }

        protected sealed override ScopeNode CreateNode(DynamicRecord instance)
        {
            return new RecordGroupNode(instance);
        }

        protected sealed override ScopeNode CreateNode(PlcTag type)
        {
            return new TagPageSource(type);
        }

        protected sealed override ScopeNode CreateNode(PlcTag type, IPlcVariable value)
        {
            return new TagGroup(type, value);
        }

        /// <summary>
        /// Refuses a missing end point, and any end point that is not an IPDeviceEndPoint, before
        /// the base opens the channel.
        /// </summary>
        protected override void OpenCore()
        {
            var endPoint = Device.EndPoint;
            ArgumentGuard.ValidateNotNull(endPoint, "endPoint", false);

            if (!(endPoint is IPDeviceEndPoint))
            {
                throw new ArgumentException(RuntimeItemError.DeviceEndPointTypeIsNotSupported);
            }

            base.OpenCore();
        }

        /// <summary>
        /// Groups RecordGroupNode items by block and keeps only data blocks. For each block it asks
        /// the device for its size, one round trip per block as the sequence is enumerated. Blocks
        /// with an unknown or negative size are skipped, and nodes outside 0 to size-1 are dropped;
        /// e.g. size 100 with offsets 0, 50 and 100 yields the first two.
        /// </summary>
        IEnumerable<IEnumerable<ScopeNode>> GetAddressableNodes(IEnumerable<ScopeNode> nodes)
        {
            // Get all block sizes.

            foreach (var group in nodes.Where(node => node is RecordGroupNode).GroupBy(node => ((RecordGroupNode)node).Operand).Where(group => group.Key.GetKind() == BlockKind.Data))
            {
                var size = GetBlockSize(group.Key);

                if (size == null || size < 0)
                {
                    continue;
                }

                yield return group.Where(node => ((RecordGroupNode)node).Offset >= 0 && ((RecordGroupNode)node).Offset < size.Value);
            }
        }

        /// <summary>
        /// All channel work is serialized on SyncRoot. A Ready or Closed connection is marked
        /// Working; if the channel is not a WelratorSession, the callback is skipped and result
        /// stays null.
        /// </summary>
        void Invoke(Func<WelratorSession, OperationStatus> callback)
        {
            lock (SyncRoot)
            {
                if (State == ConnectionState.Ready || State == ConnectionState.Closed)
                    State = ConnectionState.Working;

                OperationStatus result = null;

                try
                {
                    var channel = Channel as WelratorSession;

                    if (channel != null)
                    {
                        result = callback(channel);
                    }
                }
                finally
                {
                    // Runs in finally, so state and Status are settled even when the callback
                    // throws; a connection left Working becomes Connected and one left Faulted
                    // stays Faulted if still connected, and either becomes Closed otherwise.
                    switch (State)
                    {
                        case ConnectionState.Working:
                        case ConnectionState.Faulted:
                            {
                                if (IsConnected)
                                {
                                    State = State == ConnectionState.Working ? ConnectionState.Connected : ConnectionState.Faulted;
                                }
                                else
                                {
                                    State = ConnectionState.Closed;
                                }
                                break;
                            }
                    }

                    // Status is shared by all calls, so each Invoke overwrites it with its own
                    // result and clears its data type.
                    OperationStatus status = Status;
                    status.CopyFrom(result);
                    status.SetDataType((PlcTag)null);
                }
            }
        }

        /// <summary>
        /// Starts from the whole batch result, then lays the node's own effective result, pending
        /// exception and type over the status kept for that node's data type.
        /// </summary>
        void UpdateTypeStatus(ScopeNode node, OperationStatus result)
        {
            var nodeStatus = node.Status;
            var typeStatus = GetStatus(node.GetDataType());

            typeStatus.CopyFrom(result);
            typeStatus.SetResult(nodeStatus.GetEffectiveResult());
            typeStatus.SetException(nodeStatus.GetPendingException());
            typeStatus.SetDataType(nodeStatus.GetPendingType());
        }

        /// <summary>
        /// The batched path reads every node at once and then again per addressable data-block
        /// group; the other path reads the one node alone.
        /// </summary>
        protected override IEnumerable<Object> ReadNodesCore(IEnumerable<ScopeNode> nodes)
        {
            if (CanReadAllAtOnce(nodes))
            {
                ReadMultipleNodes(nodes);

                // Read nodes in blocks with variable size.

                foreach (var part in GetAddressableNodes(nodes))
                {
                    ReadMultipleNodes(part);
                }
            }
            else
            {
                ReadSingleNode(nodes);
            }

            // Fix read errors.

            var status = Status;

            // Positive result codes are cleared to None after the read, so only zero and negative
            // codes reach callers through Status.
            if ((int)status.GetEffectiveResult() > 0)
            {
                status.SetResult(ErrorCode2.None);
            }

            // Values are taken lazily from the nodes, whose reads are already done.
            return nodes.Select(node => node.GetValue());
        }

        /// <summary>
        /// Returns true for an empty set, for more than one node, or for a single Bool array of
        /// positive length, so only one node of another kind takes the single path; e.g. one Int
        /// node gives false and one Bool[8] gives true.
        /// </summary>
        bool CanReadAllAtOnce(IEnumerable<ScopeNode> nodes)
        {
            var result = nodes.Count() == 1;

            if (result)
            {
                var type = nodes.FirstOrDefault().GetDataType();

                if (type.GetDataType() == PlcDataType.Bool)
                {
                    if (type.IsArray() && type.GetArrayLength() > 0)
                    {
                        result = false;
                    }
                }
            }

            return !result;
        }

        void ReadSingleNode(IEnumerable<ScopeNode> nodes)
        {
            var node = nodes.FirstOrDefault();

            // A non-positive-length array is skipped with no channel call, leaving Status as it
            // was.
            if (!node.GetDataType().IsArray() || node.GetDataType().GetArrayLength() > 0)
            {
                Invoke(channel =>
                {
                    ScopeNode[] allNodes = { node };
                    var status = channel.ReadItems(allNodes);

                    UpdateTypeStatus(node, status);
                    return status;
                });
            }
        }

        void ReadMultipleNodes(IEnumerable<ScopeNode> nodes)
        {
            var array = nodes.ToArray();

            // An empty set makes no call, so Status keeps its previous value.
            if (array.Length != 0)
            {
                Invoke(channel =>
                {
                    var status = channel.ReadItems(array);

                    foreach (var node in array)
                        UpdateTypeStatus(node, status);

                    return status;
                });
            }
        }

        protected override void WriteNodesCore(IEnumerable<ScopeNode> nodes)
        {
            // Runs before any channel call, so one oversize string stops the whole write.
            DenyStringsLongerThanLength(nodes);

            if (CanWriteAllAtOnce(nodes))
            {
                WriteMultipleNodes(nodes);
            }
            else
            {
                WriteSingleNode(nodes);
            }

            // Fix write errors.

            var status = Status;

            if ((int)status.GetEffectiveResult() > 0)
            {
                status.SetResult(ErrorCode2.None);
            }
        }

        /// <summary>
        /// Checks each node and all its descendants, so nested strings are checked too. For a non-array String type,
        /// GetArrayLength is the declared length: "ABCDEF" against length 4 throws with 6 and 4 in
        /// the message, while null values pass.
        /// </summary>
        static void DenyStringsLongerThanLength(IEnumerable<ScopeNode> nodes)
        {
            var strings = nodes.SelectMany(node => node.EnumerateDescendants());

            foreach (var node in strings)
            {
                var type = node.GetDataType();

                if (type.GetDataType() == PlcDataType.String && !type.IsArray())
                {
                    var value = node.GetValue() as String;

                    if (value != null && value.Length > type.GetArrayLength())
                    {
                        throw new ArgumentException(
                        String.Format(RuntimeItemError.StringLongerThanItDeclaredToBe, type.Create(),
                            value.Length, type.GetArrayLength()));
                    }
                }
            }
        }

        /// <summary>
        /// Same rule as CanReadAllAtOnce.
        /// </summary>
        bool CanWriteAllAtOnce(IEnumerable<ScopeNode> nodes)
        {
            var result = nodes.Count() == 1;

            if (result)
            {
                var type = nodes.FirstOrDefault().GetDataType();

                if (type.GetDataType() == PlcDataType.Bool)
                {
                    if (type.IsArray() && type.GetArrayLength() > 0)
                    {
                        result = false;
                    }
                }
            }

            return !result;
        }

        void WriteSingleNode(IEnumerable<ScopeNode> nodes)
        {
            var node = nodes.FirstOrDefault();

            // Same non-positive-length skip as ReadSingleNode.
            if (!node.GetDataType().IsArray() || node.GetDataType().GetArrayLength() > 0)
            {
                Invoke(channel =>
                {
                    ScopeNode[] allNodes = { node };
                    var status = channel.ReadConvertedItems(allNodes);

                    UpdateTypeStatus(node, status);
                    return status;
                });
            }
        }

        void WriteMultipleNodes(IEnumerable<ScopeNode> nodes)
        {
            var array = nodes.ToArray();

            if (array.Length != 0)
            {
                Invoke(channel =>
                {
                    var status = channel.ReadConvertedItems(array);

                    foreach (var node in array)
                        UpdateTypeStatus(node, status);

                    return status;
                });
            }
        }
    }
}
