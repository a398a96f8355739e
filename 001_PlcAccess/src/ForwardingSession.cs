/// <summary>
/// Adds no behavior of its own and relies entirely on ValueTagBase, built from the given item and
/// tracker.
/// </summary>
internal sealed class ForwardingSession : ValueTagBase
{
    public ForwardingSession(ITypedItem item, StatusTracker tracker) : base(item, tracker) { }
}
