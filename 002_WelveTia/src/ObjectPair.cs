/// <summary>
/// Value-change arguments that carry both of their values as plain objects.
/// </summary>
internal class ObjectPair : ValueChangedArgs<object>
{
	public ObjectPair(object oAddress, object oCvElement) : base(oAddress, oCvElement)
	{
	}
}
