/// <summary>
/// Bool array tag.
/// </summary>
internal sealed class BoolVector : VariableBase
{
    internal BoolVector(TagDescriptor descriptor)
        : base(descriptor)
    {
    }

    public override object CreateInstance()
    {
        // Allocates a bool array of the tag's array length, with every element false.
        return new bool[this.GetArrayLength()];
    }

    public static BoolVector Create(int length)
    {
        // The length is limited to 0 through 65535 before any tag is created; the source and name
        // overloads check it the same way.
        ArgumentGuard.ValidateInRange(length, nameof(length), 0, ushort.MaxValue);
        // The cast requires PlcTag.Create to return a BoolVector for PlcDataType.Bool with element
        // type bool; any other result throws InvalidCastException.
        return (BoolVector)PlcTag.Create(PlcDataType.Bool, typeof(bool), length);
    }

    public static BoolVector Create11(PlcValue2 source, int length)
    {
        ArgumentGuard.ValidateInRange(length, nameof(length), 0, ushort.MaxValue);
        return (BoolVector)PlcTag.Create(PlcDataType.Bool, typeof(bool), source, length);
    }

    public static BoolVector Create10(PlcValue2 source, TrimmedName name, int length)
    {
        ArgumentGuard.ValidateInRange(length, nameof(length), 0, ushort.MaxValue);
        return (BoolVector)PlcTag.Create(PlcDataType.Bool, typeof(bool), source, name, length);
    }

    public override ITyped GetTypeInfo()
    {
        // Each call wraps this tag in a new BoolView.
        return new BoolView(this);
    }
}
