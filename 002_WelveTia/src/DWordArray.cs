/*
 * Describes a fixed-length uint array tag. The factories check that the length lies in 0..65535
 * and downcast the tag that PlcTag.Create builds for PlcDataType.DWord. CreateInstance allocates a
 * zeroed uint[], and GetTypeInfo wraps the description in a UInt32ArrayVariable.
 */
using System.Runtime.CompilerServices;

sealed class DWordArray : VariableBase
{
	internal DWordArray(TagDescriptor descriptor)
		: base(descriptor)
	{
	}

	[SpecialName]
	public override object CreateInstance()
	{
		return new uint[GetArrayLength()];
	}

	public static DWordArray Create(int length)
	{
		ArgumentGuard.ValidateInRange(length, StringTable.Get(1156722560), 0, 65535);
		return (DWordArray)PlcTag.Create(PlcDataType.DWord, typeof(uint), length);
	}

	public static DWordArray Create25(PlcValue2 address, int length)
	{
		ArgumentGuard.ValidateInRange(length, StringTable.Get(1156722560), 0, 65535);
		return (DWordArray)PlcTag.Create(PlcDataType.DWord, typeof(uint), address, length);
	}

	public static DWordArray Create24(PlcValue2 address, TrimmedName name, int length)
	{
		ArgumentGuard.ValidateInRange(length, StringTable.Get(1156722560), 0, 65535);
		return (DWordArray)PlcTag.Create(PlcDataType.DWord, typeof(uint), address, name, length);
	}

	public override ITyped GetTypeInfo()
	{
		return new UInt32ArrayVariable(this);
	}
}
