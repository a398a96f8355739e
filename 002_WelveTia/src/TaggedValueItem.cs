/// <summary>
/// A component that holds an unconstrained object value along with the descriptor and status passed
/// to its base.
/// </summary>
internal sealed class TaggedValueItem : ComponentBase
{
	private object value;

	public TaggedValueItem(IDescriptor descriptor, ErrorStatus status, object value)
		: base(descriptor, status)
	{
		this.value = value;
	}

	public object GetValue()
	{
		return value;
	}
}
