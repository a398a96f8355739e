/*
 * Wraps an integer PLC tag whose value defaults to 0, reading and writing it through a device
 * connection while keeping Value in step.
 */
using System;

internal sealed class IntAccessor : PlcVariable<int> {
	public IntAccessor(Address address) : this(address, 0) {}
	public IntAccessor(IntHandle handle) : this(handle, 0) {}
	public IntAccessor(Address address, int value) : this(IntHandle.Create(address), value) {}
	public IntAccessor(IntHandle handle, int value) : base((TagDescriptor)handle, value) {}
	public IntAccessor(Address address, TagName name) : this(address, name, 0) {}
	public IntAccessor(IntHandle handle, TagName name) : this(handle, name, 0) {}
	public IntAccessor(Address address, TagName name, int value) : this(IntHandle.Create(address), name, value) {}
	public IntAccessor(IntHandle handle, TagName name, int value) : base((TagDescriptor)handle, name, value) {}
	protected override int up(WelveTia.Advanced.PlcDeviceConnection connection) {
		// Casting through object turns the stored descriptor back into the IntHandle the read
		// needs.
		Value = connection.ReadInt32((IntHandle)(object)Type);
		return Value;
	}
	protected override IPlcVariable uq(Connection connection) {
		// The copy keeps the current Name and Value.
		return new IntAccessor((Address)connection, Name, Value);
	}
	protected override void ur(WelveTia.Advanced.PlcDeviceConnection connection, int value) {
		connection.WriteInt32((IntHandle)(object)Type, value);
		// Value changes only after WriteInt32 returns, so a throwing write leaves it unchanged.
		Value = value;
	}
}
