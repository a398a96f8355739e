/*
 * Array type of Byte elements, written after Int16Array: each factory rejects a length outside 0
 * to 65535 before calling PlcTag.Create, CreateInstance allocates a byte array of
 * GetArrayLength() elements, and type info wraps this type in a ByteArrayValue2.
 */
internal sealed class ByteArrayValue : VariableBase
{
	internal ByteArrayValue(TagDescriptor descriptor)
		: base(descriptor)
	{
	}

	public override object CreateInstance()
	{
		return new byte[GetArrayLength()];
	}

	public static ByteArrayValue Create(int length)
	{
		ArgumentGuard.ValidateInRange<int>(length, nameof(length), 0, 65535);
		return (ByteArrayValue)PlcTag.Create(PlcDataType.Byte, typeof(byte), length);
	}

	public static ByteArrayValue Create27(PlcValue2 source, int length)
	{
		ArgumentGuard.ValidateInRange<int>(length, nameof(length), 0, 65535);
		return (ByteArrayValue)PlcTag.Create(PlcDataType.Byte, typeof(byte), source, length);
	}

	public override ITyped GetTypeInfo()
	{
		return new ByteArrayValue2(this);
	}
}
