/// <summary>
/// A PlcBlock that always reports disabled, priority zero, and whose Reset does nothing.
/// </summary>
internal sealed class NullHandler : PlcBlock
{
	internal NullHandler(S7Device device, BlockReference reference)
		: base(device, reference)
	{
	}

	public override bool IsEnabled
	{
		get { return false; }
	}

	public override int Priority
	{
		get { return 0; }
	}

	public override void Reset()
	{
	}
}
