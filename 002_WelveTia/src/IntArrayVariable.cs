/*
 * Tag type for arrays of 32-bit integers on the DInt data type. Its factories check that the
 * length lies between 0 and 65535 and then cast what PlcTag.Create returns. CreateInstance
 * allocates an int array of the tag's array length.
 */
using System.Runtime.CompilerServices;
internal sealed class IntArrayVariable : VariableBase
{
	internal IntArrayVariable(TagDescriptor oDescriptor) : base(oDescriptor)
	{
	}
	[SpecialName]
	public override object CreateInstance()
	{
		return new int[this.GetArrayLength()];
	}
	public static IntArrayVariable Create(int iLength)
	{
		ArgumentGuard.ValidateInRange<int>(iLength, nameof(iLength), 0, 65535);
		// The cast throws InvalidCastException if PlcTag.Create returns any other tag type for
		// these arguments.
		return (IntArrayVariable)PlcTag.Create(PlcDataType.DInt, typeof(int), iLength);
	}
	public static IntArrayVariable Create35(PlcValue2 oAddress, int iLength)
	{
		ArgumentGuard.ValidateInRange<int>(iLength, nameof(iLength), 0, 65535);
		return (IntArrayVariable)PlcTag.Create(PlcDataType.DInt, typeof(int), oAddress, iLength);
	}
	public static IntArrayVariable Create34(PlcValue2 oAddress, TrimmedName oName, int iLength)
	{
		ArgumentGuard.ValidateInRange<int>(iLength, nameof(iLength), 0, 65535);
		return (IntArrayVariable)PlcTag.Create(PlcDataType.DInt, typeof(int), oAddress, oName, iLength);
	}
	public override ITyped GetTypeInfo()
	{
		return new Int32ArrayTag(this);
	}
}
