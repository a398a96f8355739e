/// <summary>
/// Holds a 32-bit integer array tag and exposes each element as its own Int32Variable. Constructors
/// given only a length start with an empty value array, while those given values size the array
/// type from values.Length. Reads and writes copy into the existing value array instead of
/// replacing it, copying only as many elements as both arrays share.
/// </summary>
internal sealed class Int32ArrayTag : PlcArrayTag<int, Int32Variable> {
	public Int32ArrayTag(IntArrayVariable type) : base((VariableBase)type, System.Array.Empty<int>()) {
	}

	public Int32ArrayTag(PlcValue2 address, int length) : this(IntArrayVariable.Create35(address, length)) {
	}

	public Int32ArrayTag(PlcValue2 address, params int[] values) : this(IntArrayVariable.Create35(address, values.Length), values) {
	}

	public Int32ArrayTag(IntArrayVariable type, params int[] values) : base((VariableBase)type, values) {
	}

	public Int32ArrayTag(PlcValue2 address, TrimmedName name, int length) : base((VariableBase)IntArrayVariable.Create35(address, length), name, System.Array.Empty<int>()) {
	}

	public Int32ArrayTag(PlcValue2 address, TrimmedName name, params int[] values) : base((VariableBase)IntArrayVariable.Create35(address, values.Length), name, values) {
	}

	public Int32ArrayTag(IntArrayVariable type, TrimmedName name, params int[] values) : base((VariableBase)type, name, values) {
	}

	protected override Int32Variable CreateItem(int index) {
		IntVariable elementType = (IntVariable)(object)Type.GetElement(index);
		// Each element's name is built from the array name and the index, so every element gets a
		// distinct name.
		string name = string.Format(StringTable.aqh(1156722661), (object)Name, (object)index);
		return new Int32Variable(elementType, (TrimmedName)name, this[index]);
	}

	protected override int[] ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection) {
		int[] values = connection.ReadInt32((IntArrayVariable)(object)Type);
		int[] current = GetInitialValue();
		// Copying only the shorter length keeps the stored array's size. A 5-element reply copied
		// into a 3-element store copies 3 elements, and a 2-element reply leaves elements 2 onward
		// unchanged.
		System.Array.Copy((System.Array)values, (System.Array)current, System.Math.Min(values.Length, current.Length));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address) {
		// The view keeps the name and the element count, but not the current values.
		return new Int32ArrayTag((PlcValue2)address, Name, GetCount());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, int[] values) {
		connection.WriteInt32((IntArrayVariable)(object)Type, values);
		int[] current = GetInitialValue();
		// The device is written first, and the values are copied into the store only if that write
		// returns.
		System.Array.Copy((System.Array)values, (System.Array)current, System.Math.Min(values.Length, current.Length));
	}
}
