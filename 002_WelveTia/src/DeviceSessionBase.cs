/// <summary>
/// Abstract session base; derived classes must supply GetSessionInfo.
/// </summary>
internal abstract class DeviceSessionBase : Address2
{
	internal DeviceSessionBase(ExpressionHost host) : base(host)
	{
	}

	public abstract override IDescriptor GetSessionInfo();
}
