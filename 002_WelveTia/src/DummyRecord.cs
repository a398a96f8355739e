/// <summary>
/// Block on a device and address that always reports itself invalid, has size zero and never
/// refreshes.
/// </summary>
internal sealed class DummyRecord : BlockBase
{
    internal DummyRecord(NetworkPlcDevice device, BlockAddress address)
        : base(device, address)
    {
    }
    public override bool IsValid()
    {
        return false;
    }
    public override int GetSize()
    {
        return 0;
    }
    public override void Refresh()
    {
        return;
    }
}
