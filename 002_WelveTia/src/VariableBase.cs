/// <summary>
/// Abstract PlcTag base whose subclasses must supply their own type information.
/// </summary>
internal abstract class VariableBase : PlcTag {
    public abstract override ITyped GetTypeInfo();
    internal VariableBase(TagDescriptor descriptor) : base(descriptor) {}
}
