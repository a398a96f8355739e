/*
 * Groups controller addresses or typed values into one contiguous block per operand, then serves
 * reads and merges against a raw buffer through those blocks. The address constructor spans each
 * operand from its lowest address to its highest address plus that highest address's raw size. The
 * type constructor starts a block with the first type of an operand and extends it with each
 * further one. Reads for an operand with no block return zeros, and merges pass the data through
 * unchanged.
 */
using System;
using System.Collections.Generic;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class ProcessImageReader
	{
		private OperandCollection blocks;

		public ProcessImageReader(IEnumerable<PlcAddress> addresses) : this()
		{
			Guard2.EnsureNotNull(addresses, StringResources.GetString(-1445219742), false);
			addresses = PlcAddress.Distinct(addresses);
			foreach (KeyValuePair<PlcOperand, IEnumerable<PlcAddress>> keyValuePair in PlcAddress.Group(addresses))
			{
				PlcAddress address2 = PlcAddress.Max(keyValuePair.Value);
				PlcAddress address3 = PlcAddress.Min(keyValuePair.Value);
				// Worked example: addresses at bytes 4 and 10 of one operand, where the highest
				// has a raw type two bytes wide, give a block of 10 - 4 + 2 = 8 bytes starting at
				// byte 4.
				int num = address2.ByteNumber - address3.ByteNumber;
				num += RawTypeHelpers.GetByteSize(address2.RawType);
				this.blocks.Add(new OperandItem(address3, num));
			}
		}

		public ProcessImageReader(IEnumerable<PlcType> types) : this()
		{
			Guard2.EnsureNotNull(types, StringResources.GetString(-1445218204), false);
			foreach (PlcType plcType in types)
			{
				PlcAddress address = plcType.Address;
				PlcOperand operand = address.Operand;
				// The first type seen for an operand creates its block; each later type of that
				// operand is passed to Extend with its address and size.
				if (this.blocks.Contains(operand))
				{
					this.blocks[operand].Extend(address, plcType.Size);
				}
				else
				{
					this.blocks.Add(new OperandItem(address, plcType.Size));
				}
			}
		}

		public ProcessImageReader(params PlcAddress[] addresses) : this((IEnumerable<PlcAddress>)addresses) {}

		public ProcessImageReader(params PlcType[] types) : this((IEnumerable<PlcType>)types) {}

		/// <summary>
		/// The private constructor creates the block collection that both public constructors then
		/// fill.
		/// </summary>
		private ProcessImageReader()
		{
			this.blocks = new OperandCollection();
		}

		public OperandCollection GetBlocks()
		{
			return this.blocks;
		}

		public byte[] ReadValueBytes(byte[] buffer, PlcType type)
		{
			Guard2.EnsureNotNull(buffer, StringResources.GetString(-1445222785), false);
			Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);
			return this.ReadRange(buffer, type.Address, type.Size);
		}

		public byte[] ReadRange(byte[] buffer, PlcAddress address, int size)
		{
			Guard2.EnsureNotNull(buffer, StringResources.GetString(-1445222785), false);
			Guard2.EnsureNotNull(address, StringResources.GetString(-1445218745), false);
			// size must lie between 0 and buffer.Length inclusive.
			Guard2.EnsureInRange(size, StringResources.GetString(-1445222782), 0, buffer.Length);
			if (this.blocks.Contains(address.Operand))
			{
				return this.blocks[address.Operand].ReadRange(buffer, address, size);
			}
			// An operand with no block yields a zero-filled array of the requested size instead of
			// an error.
			return new byte[size];
		}

		public byte[] MergeTypeBytes(byte[] buffer, byte[] data, PlcType type)
		{
			Guard2.EnsureNotNull(buffer, StringResources.GetString(-1445222785), false);
			Guard2.EnsureNotNull(data, StringResources.GetString(-1445222761), false);
			Guard2.EnsureNotNull(type, StringResources.GetString(-1445220127), false);
			return this.MergeRangeBytes(buffer, data, type.Address, type.Size);
		}

		public byte[] MergeRangeBytes(byte[] buffer, byte[] data, PlcAddress address, int size)
		{
			Guard2.EnsureNotNull(buffer, StringResources.GetString(-1445222785), false);
			Guard2.EnsureNotNull(data, StringResources.GetString(-1445222761), false);
			Guard2.EnsureNotNull(address, StringResources.GetString(-1445218745), false);
			Guard2.EnsureInRange(size, StringResources.GetString(-1445222782), 0, buffer.Length);
			if (this.blocks.Contains(address.Operand))
			{
				return this.blocks[address.Operand].MergeRange(buffer, data, address, size);
			}
			// With no block for the operand, the incoming data is returned as is and the buffer is
			// ignored.
			return data;
		}
    }
}
