/// <summary>
/// Array tag of 16-bit Int elements. Each factory rejects a length outside 0 to 65535 through
/// ArgumentGuard.ValidateInRange before calling PlcTag.Create, then casts the result to Int16Array;
/// CreateInstance allocates a new short array of GetArrayLength() elements, and type info wraps
/// this tag in NativeInt16Array.
/// </summary>
internal sealed class Int16Array : VariableBase
{
	internal Int16Array(TagDescriptor descriptor)
		: base(descriptor)
	{
	}

	public override object CreateInstance()
	{
		return new short[GetArrayLength()];
	}

	public static Int16Array Create(int length)
	{
		ArgumentGuard.ValidateInRange<int>(length, nameof(length), 0, 65535);
		return (Int16Array)PlcTag.Create(PlcDataType.Int, typeof(short), length);
	}

	public static Int16Array Create19(PlcValue2 source, int length)
	{
		ArgumentGuard.ValidateInRange<int>(length, nameof(length), 0, 65535);
		return (Int16Array)PlcTag.Create(PlcDataType.Int, typeof(short), source, length);
	}

	public static Int16Array Create18(PlcValue2 source, TrimmedName name, int length)
	{
		ArgumentGuard.ValidateInRange<int>(length, nameof(length), 0, 65535);
		return (Int16Array)PlcTag.Create(PlcDataType.Int, typeof(short), source, name, length);
	}

	public override ITyped GetTypeInfo()
	{
		return new NativeInt16Array(this);
	}
}
