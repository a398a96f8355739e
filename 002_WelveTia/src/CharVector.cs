/// <summary>
/// Char array tag.
/// </summary>
internal sealed class CharVector : VariableBase
{
    internal CharVector(TagDescriptor descriptor)
        : base(descriptor)
    {
    }

    public override object CreateInstance()
    {
        // Allocates a char array of the tag's array length, e.g. a length of 10 gives ten '\0'
        // chars.
        return new char[this.GetArrayLength()];
    }

    public static CharVector Create(int length)
    {
        // The length is limited to 0 through 65535 before any tag is created; the other two
        // factories check it the same way.
        ArgumentGuard.ValidateInRange(length, nameof(length), 0, ushort.MaxValue);
        // The cast requires PlcTag.Create to return a CharVector for PlcDataType.Char with element
        // type char; any other result throws InvalidCastException.
        return (CharVector)PlcTag.Create(PlcDataType.Char, typeof(char), length);
    }

    public static CharVector Create9(PlcValue2 source, int length)
    {
        ArgumentGuard.ValidateInRange(length, nameof(length), 0, ushort.MaxValue);
        return (CharVector)PlcTag.Create(PlcDataType.Char, typeof(char), source, length);
    }

    public static CharVector Create8(PlcValue2 source, TrimmedName name, int length)
    {
        ArgumentGuard.ValidateInRange(length, nameof(length), 0, ushort.MaxValue);
        return (CharVector)PlcTag.Create(PlcDataType.Char, typeof(char), source, name, length);
    }

    public override ITyped GetTypeInfo()
    {
        // Each call wraps this tag in a new CharArrayValueHandle.
        return new CharArrayValueHandle(this);
    }
}
