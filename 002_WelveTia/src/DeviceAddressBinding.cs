/// <summary>
/// Abstract base that pairs a NativeDevice source with an OperandName destination, both of which
/// must be non-null at construction. Subclasses define completion, progress and reset, and ToString
/// describes the binding by its destination only.
/// </summary>
internal abstract class DeviceAddressBinding {
    private NativeDevice source;
    private OperandName destination;
    public abstract bool IsComplete();
    public abstract int GetProgress();
    public abstract void Reset();
    protected DeviceAddressBinding(NativeDevice source, OperandName destination) {
        Guard.NotNull((object)source, ResourceStrings2.GetString(-1955382730), false);
        Guard.NotNull((object)destination, ResourceStrings2.GetString(-1955382747), false);
        this.source = source;
        this.destination = destination;
    }
    public NativeDevice GetSource() {
        return source;
    }
    public OperandName GetDestination() {
        return destination;
    }
    public override string ToString() {
        return string.Format(ResourceStrings2.GetString(-1955383892), (object)destination);
    }
}
