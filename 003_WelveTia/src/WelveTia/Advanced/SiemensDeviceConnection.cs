/*
 * Adapts a generic PLC connection to S7 devices reached over TCP/IP. Every device call goes
 * through Invoke. Invoke locks SyncRoot and runs a callback on the WelratorDeviceSession built by
 * CreateChannel. It then settles the connection state and merges the callback's status into
 * Status. Reads try a batch first, then retry data-block nodes left with NoData, limited to the
 * nodes that fit the block's reported size. Writes reject over-long strings before any device
 * call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PlcAccess;

namespace WelveTia.Advanced
{
	public class SiemensDeviceConnection : PlcDeviceConnection
	{
		public SiemensDeviceConnection(SiemensDevice device) : base(device)
		{
			Logger.LogCreation<SiemensDeviceConnection>();
		}
		#region Methods

		/// <summary>
		/// Returns null when Channel is not a WelratorDeviceSession, because the callback then never
		/// runs.
		/// </summary>
		internal int? GetBlockSize(PlcOperand operand)
		{
			Guard2.EnsureNotNull(operand, nameof(operand), false);
			DenyIfIsDisposed();
			DenyIfFaulted();

			int? blockSize = null;

			using (new PlcSession(this))
			{
				Invoke(c => c.ReadBlockSize(operand, out blockSize));
			}

			return blockSize;
		}

		internal int ListDataBlocks(List<ushort> numbers)
		{
			DenyIfIsDisposed();
			DenyIfFaulted();

			// Stays -1 when the callback never runs; numbers is passed to the session without a
			// null check.
			int blockCount = -1;

			using (new PlcSession(this))
			{
				Invoke(c => c.ReadBlockNumbers(numbers, out blockCount));
			}

			return blockCount;
		}

		/// <summary>
		/// Returns the session's GetPort status when a WelratorDeviceSession channel exists,
		/// otherwise a new status carrying General.
		/// </summary>
		internal PlcStatus GetConnectFailure()
		{
			lock (SyncRoot)
			{
				var channel = Channel as WelratorDeviceSession;

				if (channel != null)
				{
					return channel.GetPort();
				}
			}

			var status = new PlcStatus();
			status.Merge(PlcStatusCode.General);
			return status;
		}

		internal DeviceInfo GetDeviceInfo()
		{
			DenyIfIsDisposed();
			DenyIfFaulted();

			ConnectionSettings info = null;

			using (new PlcSession(this))
			{
				Invoke(c => c.ReadDeviceInfo(Device, out info));
			}

			return info;
		}

		protected override DeviceConnectionBase CreateChannel()
		{
			Logger.LogDebugFormat<SiemensDeviceConnection>(StringResources.GetString(-1445226701));
			// Invoke and GetConnectFailure act only when Channel is a WelratorDeviceSession, so the
			// channel created here must stay that type.
			return new WelratorDeviceSession(this);
		}

		protected sealed override DataNode CreateNode(DynamicPlcObject instance)
		{
			return new PlcDataSet(instance);
		}

		protected sealed override DataNode CreateNode(PlcType type)
		{
			return new PlcDataHolder(type);
		}

		protected sealed override DataNode CreateNode(PlcType type, PlcAccess.IPlcValue value)
		{
			return new PlcTagSet(type, value);
		}

		protected override void OpenCore()
		{
			PacketBase endPoint = Device.EndPoint;
			// Checked before base.OpenCore, so a null or non-IP endpoint throws before the base
			// open logic runs.
			Guard2.EnsureNotNull(endPoint, nameof(Device.EndPoint), false);

			if (!(endPoint is IPDeviceEndPoint))
			{
				throw new ArgumentException("Welrator only supports TCP/IP connections.");
			}

			base.OpenCore();
		}

		/// <summary>
		/// Runs lazily, so the NoData counts are read when ReadNodesCore enumerates it, which is
		/// after the first batch read. Only DataBlock operands with at least two NoData nodes
		/// qualify, and each one costs a GetBlockSize call.
		/// </summary>
		private IEnumerable<IEnumerable<DataNode>> GetAddressableNodes(IEnumerable<DataNode> nodes)
		{
			var addressing = nodes.Where(n => n.GetPlcType().Address?.Operand.Type == OperandType.DataBlock);
			var grouped = addressing.GroupBy(n => n.GetPlcType().Address.Operand);
			var filtered = grouped.Where(g => g.Count(n => n.Status.GetCode() == PlcStatusCode.NoData) >= 2);

			if (!filtered.Any())
			{
				yield break;
			}

			foreach (IGrouping<PlcOperand, DataNode> group in filtered)
			{
				int? blockSize = GetBlockSize(group.Key);

				// A null or negative size drops the whole group. Otherwise a node stays only if
				// its address offset by SizeInBits reaches a byte number no greater than
				// blockSize; with blockSize 10, byte number 12 is dropped.
				if (blockSize.HasValue && blockSize.Value >= 0)
				{
					yield return group.Where(n => n.GetPlcType().Address.Offset(0, 0, n.GetPlcType().SizeInBits).ByteNumber <= blockSize);
				}
			}
		}

		/// <summary>
		/// Serializes device calls on SyncRoot. A Closed or Faulted connection is set to Opened so
		/// the attempt can proceed, and result stays null when Channel is not a
		/// WelratorDeviceSession.
		/// </summary>
		private void Invoke(Func<WelratorDeviceSession, PlcStatus> callback)
		{
			lock (SyncRoot)
			{
				if (State == ConnectionState.Closed || State == ConnectionState.Faulted)
				{
					State = ConnectionState.Opened;
				}

				PlcStatus result = null;

				try
				{
					if (Channel is WelratorDeviceSession channel)
					{
						result = callback(channel);
					}
				}
				finally
				{
					// This block runs even when the callback throws. An Opened or Connected state
					// becomes Connected or Faulted according to IsConnected, other states are
					// kept, and the exception still propagates.
					switch (State)
					{
						case ConnectionState.Opened:
						case ConnectionState.Connected:
						{
							if (IsConnected)
							{
								State = ConnectionState.Connected;
							}
							else
							{
								State = ConnectionState.Faulted;
							}

							break;
						}
					}

					PlcStatus status = Status;

					status.Merge(result);
					status.Merge((PlcType)null);
				}
			}
		}

		/// <summary>
		/// Updates the status kept for the node's type, not node.Status. The node's earlier code,
		/// retry count and cycle count are merged after the result so they carry over.
		/// </summary>
		private void UpdateTypeStatus(DataNode node, PlcStatus result)
		{
			PlcStatus before = node.Status;
			PlcStatus after = GetStatus(node.GetPlcType());

			after.Merge(result);
			after.Merge(before.GetCode());
			after.Merge(before.GetRetryCount());
			after.Merge(before.GetCycleCount());
		}

		protected override IEnumerable<object> ReadNodesCore(IEnumerable<DataNode> nodes)
		{
			// CanReadAllAtOnce is true for any count other than one and for a lone Bool array of
			// positive Length; only a single node of another kind goes to ReadSingleNode.
			if (CanReadAllAtOnce(nodes))
			{
				ReadMultipleNodes(nodes);

				foreach (IEnumerable<DataNode> group in GetAddressableNodes(nodes))
				{
					ReadMultipleNodes(group);
				}
			}
			else
			{
				ReadSingleNode(nodes);
			}

			PlcStatus status = Status;

			if (status.GetCode() > PlcStatusCode.Uninitialized)
			{
				status.Merge(PlcStatusCode.NoError);
			}

			return nodes.Select(n => n.GetSourceObject());
		}

		private bool CanReadAllAtOnce(IEnumerable<DataNode> nodes)
		{
			bool canReadAtOnce = nodes.Count() == 1;

			if (canReadAtOnce)
			{
				// Special handling for loose bits. If the bit is inside an array we need to use a different
				//	method. See also SiemensDeviceConnection.ReadSingleNode
				var node = nodes.FirstOrDefault();

				if (node.GetPlcType().TypeCode == PlcAccess.PlcTypeCode.Bool)
				{
					if (node.GetPlcType().IsArray && node.GetPlcType().Length > 0)
					{
						canReadAtOnce = false;
					}
				}
			}

			return !canReadAtOnce;
		}

		private void ReadSingleNode(IEnumerable<DataNode> nodes)
		{
			// Reached only with exactly one node. An array whose Length is zero or negative is
			// skipped with no device call.
			DataNode node = nodes.FirstOrDefault();

			// Special handling for loose bits. If the bit is inside an array we need to use a different method
			// See also SiemensDeviceConnection.CanReadAllAtOnce
			if (!node.GetPlcType().IsArray || node.GetPlcType().Length > 0)
			{
				Invoke(c =>
				{
					PlcStatus status = c.ReadTag(node);
					UpdateTypeStatus(node, status);
					return status;
				});
			}
		}

		private void ReadMultipleNodes(IEnumerable<DataNode> nodes)
		{
			// One ReadTags call covers all nodes, and its shared status updates every node's type
			// status; empty input makes no call.
			DataNode[] array = nodes.ToArray();

			if (array.Length > 0)
			{
				Invoke(c =>
				{
					PlcStatus status = c.ReadTags(array);

					for (var i = 0; i < array.Length; i++)
					{
						UpdateTypeStatus(array[i], status);
					}

					return status;
				});
			}
		}

		protected override void WriteNodesCore(IEnumerable<DataNode> nodes)
		{
			// Runs before any write, so one over-long string aborts the whole write with nothing
			// sent.
			DenyStringsLongerThanLength(nodes);

			if (CanWriteAllAtOnce(nodes))
			{
				WriteMultipleNodes(nodes);
			}
			else
			{
				WriteSingleNode(nodes);
			}

			PlcStatus status = Status;

			if (status.GetCode() > PlcStatusCode.Uninitialized)
			{
				status.Merge(PlcStatusCode.NoError);
			}
		}

		/// <summary>
		/// Walks each node's hierarchy so nested STRING members are checked too; a non-array STRING
		/// of Length 10 holding a 12-character value throws.
		/// </summary>
		private static void DenyStringsLongerThanLength(IEnumerable<DataNode> nodes)
		{
			foreach (DataNode node in nodes.SelectMany(n => n.GetHierarchy()))
			{
				PlcType type = node.GetPlcType();

				if (type.TypeCode == PlcAccess.PlcTypeCode.String && !type.IsArray)
				{
					if (node.GetSourceObject() is string s && s.Length > type.Length)
					{
						throw new ArgumentException($"Value of length {s.Length} is too long for STRING reading " +
							$"node at address '{type.Address}'. Maximum string length is {type.Length}.");
					}
				}
			}
		}

		private bool CanWriteAllAtOnce(IEnumerable<DataNode> nodes)
		{
			bool canWriteAtOnce = nodes.Count() == 1;

			if (canWriteAtOnce)
			{
				// Special handling for loose bits. If the bit is inside an array we need to use a different
				//	method. See also ReadSingleNode
				var node = nodes.FirstOrDefault();

				if (node.GetPlcType().TypeCode == PlcAccess.PlcTypeCode.Bool)
				{
					if (node.GetPlcType().IsArray && node.GetPlcType().Length > 0)
					{
						canWriteAtOnce = false;
					}
				}
			}

			return !canWriteAtOnce;
		}

		private void WriteSingleNode(IEnumerable<DataNode> nodes)
		{
			DataNode node = nodes.FirstOrDefault();

			// Special handling for loose bits. If the bit is inside an array we need to use a different method.
			// See also SiemensDeviceConnection.CanReadAllAtOnce
			if (!node.GetPlcType().IsArray || node.GetPlcType().Length > 0)
			{
				Invoke(c =>
				{
					PlcStatus status = c.WriteTag(node);
					UpdateTypeStatus(node, status);
					return status;
				});
			}
		}

		private void WriteMultipleNodes(IEnumerable<DataNode> nodes)
		{
			DataNode[] array = nodes.ToArray();

			if (array.Length > 0)
			{
				Invoke(c =>
				{
					PlcStatus status = c.WriteTags(array);

					for (var i = 0; i < array.Length; i++)
					{
						UpdateTypeStatus(array[i], status);
					}

					return status;
				});
			}
		}

		#endregion
	}
}
