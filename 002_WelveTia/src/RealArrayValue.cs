/// <summary>
/// An array variable of real values held as float[]. The Create overloads get instances from
/// Address2.ddw with DataType.Real and float as the element type. Encoding and decoding goes
/// through the PlcArrayAccessor returned by CreateCodec.
/// </summary>
internal sealed class RealArrayValue : AbstractVariable
{
	internal RealArrayValue(ExpressionHost host)
		: base(host)
	{
	}

	public override object CreateArray()
	{
		// The element count comes from def(), so the array is sized per call and not cached.
		return new float[def()];
	}

	public static RealArrayValue Create(int length)
	{
		// The cast throws InvalidCastException if ddw returns a different variable type.
		return (RealArrayValue)Address2.ddw(DataType.Real, typeof(float), length);
	}

	public static RealArrayValue Create(Address address, int length)
	{
		return (RealArrayValue)Address2.ddw(DataType.Real, typeof(float), address, length);
	}

	public static RealArrayValue Create(Address address, CacheKey key, int length)
	{
		return (RealArrayValue)Address2.ddw(DataType.Real, typeof(float), address, key, length);
	}

	public override IDescriptor CreateCodec()
	{
		return new PlcArrayAccessor(this);
	}
}
