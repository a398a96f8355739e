/// <summary>
/// Abstract base over Address2 whose subclasses must supply their own codec.
/// </summary>
internal abstract class AbstractVariable : Address2
{
	public abstract override IDescriptor CreateCodec();

	internal AbstractVariable(ExpressionHost plcAddress) : base(plcAddress)
	{
	}
}
