/// <summary>
/// Holds a single-precision real tag. Constructors set the value to 0 when none is given and build
/// the RealValueType from an address when no type is passed. A read stores the value from ReadReal
/// through StoreValue and then returns the stored value. A write calls WriteReal first and
/// stores the value only after that call returns, so a write that throws leaves the stored value
/// unchanged.
/// </summary>
internal sealed class RealTag : TypedVariable2<float> {
	public RealTag(PlcValue2 address) : this(address, 0f) {
	}

	public RealTag(RealValueType type) : this(type, 0f) {
	}

	public RealTag(PlcValue2 address, float value) : this(RealValueType.Create51(address), value) {
	}

	public RealTag(RealValueType type, float value) : base((PlcTag)type, value) {
	}

	public RealTag(PlcValue2 address, TrimmedName name) : this(address, name, 0f) {
	}

	public RealTag(RealValueType type, TrimmedName name) : this(type, name, 0f) {
	}

	public RealTag(PlcValue2 address, TrimmedName name, float value) : this(RealValueType.Create51(address), name, value) {
	}

	public RealTag(RealValueType type, TrimmedName name, float value) : base((PlcTag)type, name, value) {
	}

	protected override float ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection) {
		StoreValue(connection.ReadReal((RealValueType)(object)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address) {
		return new RealTag((PlcValue2)address, Name, GetInitialValue());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, float value) {
		connection.WriteReal((RealValueType)(object)Type, value);
		StoreValue(value);
	}
}
