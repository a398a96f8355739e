/// <summary>
/// Holds a 16-bit integer tag. Constructors set the value to 0 when none is given and build the
/// Int16 data type from an address when no type is passed. A read stores the device value through
/// StoreValue and then returns the stored value. A write sends the value to the device first
/// and stores it only after WriteInt16 returns, so a write that throws leaves the stored value
/// unchanged.
/// </summary>
internal sealed class Int16Tag : TypedVariable2<short> {
	public Int16Tag(PlcValue2 address) : this(address, (short)0) {
	}

	public Int16Tag(Int16DataType type) : this(type, (short)0) {
	}

	public Int16Tag(PlcValue2 address, short value) : this(Int16DataType.Create43(address), value){
	}

	public Int16Tag(Int16DataType type, short value) : base((PlcTag)type, value) {
	}

	public Int16Tag(PlcValue2 address, TrimmedName name) : this(address, name, (short)0) {
	}

	public Int16Tag(Int16DataType type, TrimmedName name) : this(type, name, (short)0) {
	}

	public Int16Tag(PlcValue2 address, TrimmedName name, short value) : this(Int16DataType.Create43(address), name, value) {
	}

	public Int16Tag(Int16DataType type, TrimmedName name, short value) : base((PlcTag)type, name, value) {
	}

	protected override short ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection) {
		StoreValue(connection.ReadInt16((Int16DataType)(object)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address) {
		return new Int16Tag((PlcValue2)address, Name, GetInitialValue());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, short value) {
		connection.WriteInt16((Int16DataType)(object)Type, value);
		StoreValue(value);
	}
}
