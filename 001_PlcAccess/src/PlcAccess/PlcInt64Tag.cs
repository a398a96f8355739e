/*
 * Wraps one 64-bit integer variable on a controller. Value caches the last value that was read or
 * written. Constructors without a value start at 0, and the address form builds the type through
 * PlcInt64Type.Of.
 */
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class PlcInt64Tag : PlcVariable<long>
	{
		public PlcInt64Tag(PlcTarget address) : this(address, 0L) { }

		public PlcInt64Tag(PlcInt64Type type) : this(type, 0L) { }

		public PlcInt64Tag(PlcTarget address, long value) : this(PlcInt64Type.Of(address), value) { }

		public PlcInt64Tag(PlcInt64Type type, long value) : base(type, value) { }

		public PlcInt64Tag(PlcTarget address, PlcIdentifier name) : this(address, name, 0L) { }

		public PlcInt64Tag(PlcInt64Type type, PlcIdentifier name) : this(type, name, 0L) { }

		public PlcInt64Tag(PlcTarget address, PlcIdentifier name, long value) : this(PlcInt64Type.Of(address), name, value) { }

		public PlcInt64Tag(PlcInt64Type type, PlcIdentifier name, long value) : base(type, name, value) { }

		protected override long ReadFromDevice(PlcDeviceConnection connection)
		{
			// The device result replaces the cache before it is returned, so Value and the return
			// value agree.
			Value = connection.ReadInt64((PlcInt64Type) Type);
			return Value;
		}

		protected override IPlcValue CreateRelocated(PlcAddress address)
		{
			// The current value is carried to the new address, unlike the arrays, which restart
			// zeroed.
			return new PlcInt64Tag((PlcTarget) address, Name, Value);
		}

		protected override void WriteToDevice(PlcDeviceConnection connection, long value)
		{
			connection.WriteInt64((PlcInt64Type) Type, value);
			// The cache changes only after WriteInt64 succeeds.
			Value = value;
		}
	}
}
