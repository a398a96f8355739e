/*
 * Describes tags that hold arrays of 16-bit words. The static factories check the length and then
 * ask PlcTag.Create for a Word tag with ushort elements, optionally with an address and a name.
 * Instances produce ushort arrays of the tag's length.
 */
using Welrator.Advanced;
internal sealed class WordArray : VariableBase
{
	internal WordArray(TagDescriptor descriptor)
		: base(descriptor)
	{
	}

	[System.Runtime.CompilerServices.SpecialName]
	public override object CreateInstance()
	{
		// The array size follows the tag's array length, so a length of 0 gives an empty array.
		return new ushort[GetArrayLength()];
	}

	public static WordArray Create(int length)
	{
		// A length outside 0 to 65535 is rejected before any tag is created.
		ArgumentGuard.ValidateInRange(length, StringTable.Get(1156722560), 0, 65535);
		return (WordArray)PlcTag.Create(PlcDataType.Word, typeof(ushort), length);
	}

	public static WordArray Create7(PlcValue2 address, int length)
	{
		ArgumentGuard.ValidateInRange(length, StringTable.Get(1156722560), 0, 65535);
		return (WordArray)PlcTag.Create(PlcDataType.Word, typeof(ushort), address, length);
	}

	public static WordArray Create6(PlcValue2 address, TrimmedName name, int length)
	{
		ArgumentGuard.ValidateInRange(length, StringTable.Get(1156722560), 0, 65535);
		return (WordArray)PlcTag.Create(PlcDataType.Word, typeof(ushort), address, name, length);
	}

	public override ITyped GetTypeInfo()
	{
		return new UInt16ArrayTag(this);
	}
}
