/*
 * Array variable of LReal elements held as Double values: CreateBuffer allocates a Double array of
 * GetLength() elements. The Create factories pass DataType.LReal and typeof(Double) to
 * Address2.CreateArray and cast its result, which throws InvalidCastException if another type
 * comes back. CreateCodec pairs the variable with a RealArrayCodec.
 */
#region Using Directives
#endregion

using System;

#region Code

internal sealed class RealArrayVariable : AbstractVariable
{
	#region Construction

	internal RealArrayVariable(ExpressionHost sources)
		: base(sources)
	{
	}

	#endregion

	#region Members

	public override Object? CreateBuffer()
	{
		return new Double[GetLength()];
	}

	#endregion

	#region Static

	public static RealArrayVariable Create(int length)
	{
		return (RealArrayVariable)Address2.CreateArray(DataType.LReal, typeof(Double), length);
	}
	public static RealArrayVariable Create(Address plc, int length)
	{
		return (RealArrayVariable)Address2.CreateArray(DataType.LReal, typeof(Double), plc, length);
	}
	public static RealArrayVariable Create(Address plc, CacheKey ioaddress, int length)
	{
		return (RealArrayVariable)Address2.CreateArray(DataType.LReal, typeof(Double), plc, ioaddress, length);
	}

	#endregion

	public override IDescriptor CreateCodec()
	{
		return new RealArrayCodec(this);
	}
}

#endregion
