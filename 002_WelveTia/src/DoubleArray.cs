/*
 * Describes a fixed-length double array tag. The factories check that the length lies in 0..65535
 * and downcast the tag that PlcTag.Create builds for PlcDataType.Double. CreateInstance allocates
 * a zeroed double[] of that length, and GetTypeInfo wraps the description in an ArrayView.
 */
using System;
using System.Runtime.CompilerServices;

sealed class DoubleArray : VariableBase
{
	internal DoubleArray(TagDescriptor e)
		: base(e)
	{
	}

	[SpecialName]
	public override object CreateInstance()
	{
		return new double[GetArrayLength()];
	}

	public static DoubleArray Create(int e)
	{
		ArgumentGuard.ValidateInRange(e, StringTable.Get(1156722560), 0, 65535);
		return (DoubleArray)PlcTag.Create(PlcDataType.Double, typeof(double), e);
	}

	public static DoubleArray Create21(PlcValue2 e, int @as)
	{
		ArgumentGuard.ValidateInRange(@as, StringTable.Get(1156722560), 0, 65535);
		return (DoubleArray)PlcTag.Create(PlcDataType.Double, typeof(double), e, @as);
	}

	public static DoubleArray Create20(PlcValue2 e, TrimmedName @as, int by)
	{
		ArgumentGuard.ValidateInRange(by, StringTable.Get(1156722560), 0, 65535);
		return (DoubleArray)PlcTag.Create(PlcDataType.Double, typeof(double), e, @as, by);
	}

	public override ITyped GetTypeInfo()
	{
		return new ArrayView(this);
	}
}
