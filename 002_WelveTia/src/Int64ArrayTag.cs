/// <summary>
/// Describes a 64-bit integer array data type whose length must lie between 0 and 65535 before
/// PlcTag.Create builds it. CreateInstance returns a zero-filled long array of that length. The
/// three factories differ only in whether an address and a name are passed, and GetTypeInfo wraps
/// this type in an Int64Array.
/// </summary>
internal sealed class Int64ArrayTag : VariableBase {
	internal Int64ArrayTag(TagDescriptor descriptor) : base(descriptor) {
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object CreateInstance() {
		return new long[this.GetArrayLength()];
	}

	public static Int64ArrayTag Create(int length) {
		ArgumentGuard.ValidateInRange<int>(length, StringTable.aqh(1156722560), 0, 65535);
		return (Int64ArrayTag)(object)PlcTag.Create(PlcDataType.LInt, typeof(long), length);
	}

	public static Int64ArrayTag Create57(PlcValue2 address, int length) {
		ArgumentGuard.ValidateInRange<int>(length, StringTable.aqh(1156722560), 0, 65535);
		return (Int64ArrayTag)(object)PlcTag.Create(PlcDataType.LInt, typeof(long), address, length);
	}

	public static Int64ArrayTag Create56(PlcValue2 address, TrimmedName name, int length) {
		ArgumentGuard.ValidateInRange<int>(length, StringTable.aqh(1156722560), 0, 65535);
		return (Int64ArrayTag)(object)PlcTag.Create(PlcDataType.LInt, typeof(long), address, name, length);
	}

	public override ITyped GetTypeInfo() {
		return new Int64Array(this);
	}
}
