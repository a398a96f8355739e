/*
 * A boolean PLC variable. Every constructor turns a target into a PlcBooleanType and passes the
 * name and an initial value, default false. Reads and writes go through the connection's boolean
 * calls and keep Value in step with the device.
 */
using System;
using WelveTia.Advanced;
namespace PlcAccess
{
	internal sealed class PlcBooleanTag : PlcVariable<bool>
	{
		public PlcBooleanTag(PlcTarget target) : this(target, false)
		{
		}
		public PlcBooleanTag(PlcBooleanType type) : this(type, false)
		{
		}
		public PlcBooleanTag(PlcTarget target, bool value) : this(PlcBooleanType.Of(target), value)
		{
		}
		public PlcBooleanTag(PlcBooleanType type, bool value) : base(type, value)
		{
		}
		public PlcBooleanTag(PlcTarget target, PlcIdentifier name) : this(target, name, false)
		{
		}
		public PlcBooleanTag(PlcBooleanType type, PlcIdentifier name) : this(type, name, false)
		{
		}
		public PlcBooleanTag(PlcTarget target, PlcIdentifier name, bool value) : this(PlcBooleanType.Of(target), name, value)
		{
		}
		public PlcBooleanTag(PlcBooleanType type, PlcIdentifier name, bool value) : base(type, name, value)
		{
		}
		protected override bool ReadFromDevice(PlcDeviceConnection connection)
		{
			// The value read is stored in Value before it is returned, so Value holds the last
			// value read.
			this.Value = connection.ReadBoolean((PlcBooleanType)this.Type);
			return this.Value;
		}
		protected override IPlcValue CreateRelocated(PlcAddress address)
		{
			// Relocation builds a new tag at the given address that keeps this tag's name and
			// current value.
			return new PlcBooleanTag((PlcTarget)address, base.Name, this.Value);
		}
		protected override void WriteToDevice(PlcDeviceConnection connection, bool value)
		{
			connection.WriteBoolean((PlcBooleanType)this.Type, value);
			// Value changes only after WriteBoolean returns, so a failed write leaves the stored
			// value as it was.
			this.Value = value;
		}
	}
}
