/*
 * Describes a fixed-length float array tag. The factories check that the length lies in 0..65535
 * and downcast the tag that PlcTag.Create builds for PlcDataType.Real. CreateInstance allocates a
 * zeroed float[], and GetTypeInfo wraps the description in a RealArrayVariable.
 */
using System.Runtime.CompilerServices;

sealed class RealArray : VariableBase
{
	internal RealArray(TagDescriptor e)
		: base(e)
	{
	}

	[SpecialName]
	public override object CreateInstance()
	{
		return new float[GetArrayLength()];
	}

	public static RealArray Create(int e)
	{
		ArgumentGuard.ValidateInRange(e, StringTable.Get(1156722560), 0, 65535);
		return (RealArray)PlcTag.Create(PlcDataType.Real, typeof(float), e);
	}

	public static RealArray Create23(PlcValue2 e, int @as)
	{
		ArgumentGuard.ValidateInRange(@as, StringTable.Get(1156722560), 0, 65535);
		return (RealArray)PlcTag.Create(PlcDataType.Real, typeof(float), e, @as);
	}

	public static RealArray Create22(PlcValue2 e, TrimmedName @as, int by)
	{
		ArgumentGuard.ValidateInRange(by, StringTable.Get(1156722560), 0, 65535);
		return (RealArray)PlcTag.Create(PlcDataType.Real, typeof(float), e, @as, by);
	}

	public override ITyped GetTypeInfo()
	{
		return new RealArrayVariable(this);
	}
}
