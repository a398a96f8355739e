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

namespace WelveTia.Advanced
{
	public class SiemensDeviceConnection : PlcDeviceConnection
	{
		public SiemensDeviceConnection(SiemensDevice device) : base(device)
		{
			PlcTrace.TraceEnter<SiemensDeviceConnection>();
		}
		#region Methods

		/// <summary>
		/// Returns null when Channel is not a WelratorDeviceSession, because the callback then never
		/// runs.
		/// </summary>
		internal int? GetBlockSize(PlcOperand operand)
		{
			ArgumentGuard.ValidateNotNull(operand, nameof(operand), false);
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
			status.SetCode(PlcStatusCode.General);
			return status;
		}

		internal IPlcDeviceInfo GetDeviceInfo()
		{
			DenyIfIsDisposed();
			DenyIfFaulted();

			IPlcDeviceInfo info = null;

			using (new PlcSession(this))
			{
				Invoke(c => c.ReadDeviceInfo(Device, out info));
			}

			return info;
		}

		protected override PlcDeviceConnectionChannel CreateChannel()
		{
			PlcTrace.LogVerbose(StringResolver.GetString(-1445226701));
			// Invoke and GetConnectFailure act only when Channel is a WelratorDeviceSession, so the
			// channel created here must stay that type.
			return new WelratorDeviceSession(this);
		}

		protected PlcDataNode CreateNode(PlcObject instance)
		{
			return new PlcNode(instance);
		}

		protected sealed override PlcDataNode CreateNode(PlcType type)
		{
			return new TypeNode(type);
		}

		protected sealed override PlcDataNode CreateNode(PlcType type, IPlcValue value)
		{
			return new ValueNode(type, value);
		}

		protected override void OpenCore()
		{
			PlcDeviceEndPoint endPoint = Device.EndPoint;
			// Checked before base.OpenCore, so a null or non-IP endpoint throws before the base
			// open logic runs.
			ArgumentGuard.ValidateNotNull(endPoint, nameof(Device.EndPoint), false);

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
		private IEnumerable<IEnumerable<PlcDataNode>> GetAddressableNodes(IEnumerable<PlcDataNode> nodes)
		{
			var addressing = nodes.Where(n => n.Type.Address?.Operand.Type == PlcOperandType.DataBlock);
			var grouped = addressing.GroupBy(n => n.Type.Address.Operand);
			var filtered = grouped.Where(g => g.Count(n => n.Status.GetCurrentCode() == PlcStatusCode.NoData) >= 2);

			if (!filtered.Any())
			{
				yield break;
			}

			foreach (IGrouping<PlcOperand, PlcDataNode> group in filtered)
			{
				int? blockSize = GetBlockSize(group.Key);

				// A null or negative size drops the whole group. Otherwise a node stays only if
				// its address offset by SizeInBits reaches a byte number no greater than
				// blockSize; with blockSize 10, byte number 12 is dropped.
				if (blockSize.HasValue && blockSize.Value >= 0)
				{
					yield return group.Where(n => n.Type.Address.Offset(0, 0, n.Type.SizeInBits).ByteNumber <= blockSize);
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
				if (State == PlcDeviceConnectionState.Closed || State == PlcDeviceConnectionState.Faulted)
				{
					State = PlcDeviceConnectionState.Opened;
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
						case PlcDeviceConnectionState.Opened:
						case PlcDeviceConnectionState.Connected:
						{
							if (IsConnected)
							{
								State = PlcDeviceConnectionState.Connected;
							}
							else
							{
								State = PlcDeviceConnectionState.Faulted;
							}

							break;
						}
					}

					PlcStatus status = Status;

					if (result != null)
					{
						status.CopyFrom(result);
					}
					status.SetType(null);
				}
			}
		}

		/// <summary>
		/// Updates the status kept for the node's type, not node.Status. The node's earlier code is
		/// merged after the result so it carries over.
		/// </summary>
		private void UpdateTypeStatus(PlcDataNode node, PlcStatus result)
		{
			PlcStatus before = node.Status;
			PlcStatus after = GetStatus(node.Type);

			after.CopyFrom(result);
			after.SetCode(before.GetCurrentCode());
		}

		protected override IEnumerable<object> ReadNodesCore(IEnumerable<PlcDataNode> nodes)
		{
			// CanReadAllAtOnce is true for any count other than one and for a lone Bool array of
			// positive Length; only a single node of another kind goes to ReadSingleNode.
			if (CanReadAllAtOnce(nodes))
			{
				ReadMultipleNodes(nodes);

				foreach (IEnumerable<PlcDataNode> group in GetAddressableNodes(nodes))
				{
					ReadMultipleNodes(group);
				}
			}
			else
			{
				ReadSingleNode(nodes);
			}

			PlcStatus status = Status;

			if (status.GetCurrentCode() > PlcStatusCode.NoError)
			{
				status.SetCode(PlcStatusCode.NoError);
			}

			return nodes.Select(n => n.Value);
		}

		private bool CanReadAllAtOnce(IEnumerable<PlcDataNode> nodes)
		{
			bool canReadAtOnce = nodes.Count() == 1;

			if (canReadAtOnce)
			{
				// Special handling for loose bits. If the bit is inside an array we need to use a different
				//	method. See also SiemensDeviceConnection.ReadSingleNode
				var node = nodes.FirstOrDefault();

				if (node.Type.TypeCode == PlcTypeCode.Bool)
				{
					if (node.Type.IsArray && node.Type.Length > 0)
					{
						canReadAtOnce = false;
					}
				}
			}

			return !canReadAtOnce;
		}

		private void ReadSingleNode(IEnumerable<PlcDataNode> nodes)
		{
			// Reached only with exactly one node. An array whose Length is zero or negative is
			// skipped with no device call.
			PlcDataNode node = nodes.FirstOrDefault();

			// Special handling for loose bits. If the bit is inside an array we need to use a different method
			// See also SiemensDeviceConnection.CanReadAllAtOnce
			if (!node.Type.IsArray || node.Type.Length > 0)
			{
				Invoke(c =>
				{
					PlcStatus status = c.ReadTag(node);
					UpdateTypeStatus(node, status);
					return status;
				});
			}
		}

		private void ReadMultipleNodes(IEnumerable<PlcDataNode> nodes)
		{
			// One ReadTags call covers all nodes, and its shared status updates every node's type
			// status; empty input makes no call.
			PlcDataNode[] array = nodes.ToArray();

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

		protected override void WriteNodesCore(IEnumerable<PlcDataNode> nodes)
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

			if (status.GetCurrentCode() > PlcStatusCode.NoError)
			{
				status.SetCode(PlcStatusCode.NoError);
			}
		}

		/// <summary>
		/// Walks each node's hierarchy so nested STRING members are checked too; a non-array STRING
		/// of Length 10 holding a 12-character value throws.
		/// </summary>
		private static void DenyStringsLongerThanLength(IEnumerable<PlcDataNode> nodes)
		{
			foreach (PlcDataNode node in nodes.SelectMany(n => n.EnumerateDescendants()))
			{
				PlcType type = node.Type;

				if (type.TypeCode == PlcTypeCode.String && !type.IsArray)
				{
					if (node.Value is string s && s.Length > type.Length)
					{
						throw new ArgumentException($"Value of length {s.Length} is too long for STRING reading " +
							$"node at address '{type.Address}'. Maximum string length is {type.Length}.");
					}
				}
			}
		}

		private bool CanWriteAllAtOnce(IEnumerable<PlcDataNode> nodes)
		{
			bool canWriteAtOnce = nodes.Count() == 1;

			if (canWriteAtOnce)
			{
				// Special handling for loose bits. If the bit is inside an array we need to use a different
				//	method. See also ReadSingleNode
				var node = nodes.FirstOrDefault();

				if (node.Type.TypeCode == PlcTypeCode.Bool)
				{
					if (node.Type.IsArray && node.Type.Length > 0)
					{
						canWriteAtOnce = false;
					}
				}
			}

			return !canWriteAtOnce;
		}

		private void WriteSingleNode(IEnumerable<PlcDataNode> nodes)
		{
			PlcDataNode node = nodes.FirstOrDefault();

			// Special handling for loose bits. If the bit is inside an array we need to use a different method.
			// See also SiemensDeviceConnection.CanReadAllAtOnce
			if (!node.Type.IsArray || node.Type.Length > 0)
			{
				Invoke(c =>
				{
					PlcStatus status = c.WriteTag(node);
					UpdateTypeStatus(node, status);
					return status;
				});
			}
		}

		private void WriteMultipleNodes(IEnumerable<PlcDataNode> nodes)
		{
			PlcDataNode[] array = nodes.ToArray();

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
