/*
 * A 16-bit unsigned controller variable. Every constructor ends in one of the two base calls with
 * a PlcUInt16Type; when only a PlcTarget is given, the type is built from it, and the value
 * defaults to 0 when none is given. Reads and writes go through the connection's UInt16 calls and
 * keep Value in step with the device.
 */
using System;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class UInt16Variable : PlcVariable<ushort>
	{
		public UInt16Variable(PlcTarget address) : this(address, (ushort)0) {}

		public UInt16Variable(PlcUInt16Type type) : this(type, (ushort)0) {}

		public UInt16Variable(PlcTarget address, ushort value) : this(PlcUInt16Type.Of(address), value) {}

		public UInt16Variable(PlcUInt16Type type, ushort value) : base(type, value) {}

		public UInt16Variable(PlcTarget address, PlcIdentifier name) : this(address, name, (ushort)0) {}

		public UInt16Variable(PlcUInt16Type type, PlcIdentifier name) : this(type, name, (ushort)0) {}

		public UInt16Variable(PlcTarget address, PlcIdentifier name, ushort value) : this(PlcUInt16Type.Of(address), name, value) {}

		public UInt16Variable(PlcUInt16Type type, PlcIdentifier name, ushort value) : base(type, name, value) {}

		protected override ushort ReadFromDevice(PlcDeviceConnection connection)
		{
			// The value read is stored before it is returned, so Value always holds the result of
			// the latest device read.
			this.Value = connection.ReadUInt16((PlcUInt16Type)this.Type);
			return this.Value;
		}

		protected override IPlcValue CreateRelocated(PlcAddress address)
		{
			// The relocated copy keeps the name and the current value; only the address changes.
			return new UInt16Variable((PlcTarget)address, this.Name, this.Value);
		}

		protected override void WriteToDevice(PlcDeviceConnection connection, ushort value)
		{
			connection.WriteUInt16((PlcUInt16Type)this.Type, value);
			// Value is set only after WriteUInt16 returns, so a write that throws leaves the
			// cached value unchanged.
			this.Value = value;
		}
    }
}
