/// <summary>
/// Holds a double-precision real tag. Constructors set the value to 0 when none is given and build
/// the RealValue type from an address when no type is passed. A read stores the value from
/// ReadDouble through StoreValue and then returns the stored value. A write calls WriteDouble
/// first and stores the value only after that call returns, so a write that throws leaves the
/// stored value unchanged.
/// </summary>
internal sealed class LRealTag : TypedVariable2<double> {
	public LRealTag(PlcValue2 address) : this(address, 0d) {
	}

	public LRealTag(RealValue type) : this(type, 0d) {
	}

	public LRealTag(PlcValue2 address, double value) : this(RealValue.Create47(address), value) {
	}

	public LRealTag(RealValue type, double value) : base((PlcTag)type, value) {
	}

	public LRealTag(PlcValue2 address, TrimmedName name) : this(address, name, 0d) {
	}

	public LRealTag(RealValue type, TrimmedName name) : this(type, name, 0d) {
	}

	public LRealTag(PlcValue2 address, TrimmedName name, double value) : this(RealValue.Create47(address), name, value) {
	}

	public LRealTag(RealValue type, TrimmedName name, double value) : base((PlcTag)type, name, value) {
	}

	protected override double ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection) {
		StoreValue(connection.ReadDouble((RealValue)(object)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address) {
		return new LRealTag((PlcValue2)address, Name, GetInitialValue());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, double value) {
		connection.WriteDouble((RealValue)(object)Type, value);
		StoreValue(value);
	}
}
