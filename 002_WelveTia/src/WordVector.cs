/// <summary>
/// Represents a variable stored as a 64-bit word.
/// </summary>
internal sealed class WordVector : VariableBase
{
    /// <summary>
    /// Initializes a new instance of the WordVector class.
    /// </summary>
    /// <param name="theDescriptor">Descriptor of the tag.</param>
    internal WordVector(TagDescriptor theDescriptor) : base(theDescriptor)
    {
    }

    /// <summary>
    /// Creates an empty buffer sized to the array length of this variable.
    /// </summary>
    /// <returns>Empty buffer.</returns>
    public override object CreateInstance() => new ulong[GetArrayLength()];

    /// <summary>
    /// Creates a WordVector variable with the specified number of elements.
    /// </summary>
    /// <param name="theCount">Number of elements.</param>
    /// <returns>The created variable.</returns>
    /// <exception cref="ArgumentOutOfRangeException">Count exceeds limit.</exception>
    public static WordVector Create(int theCount)
    {
        // The count is checked before any tag is built, so a value such as 70000 raises
        // ArgumentOutOfRangeException and no variable is created. The same 0 to 65535 bound is
        // repeated in each factory and must be kept in step.
        ArgumentGuard.ValidateInRange<int>(theCount, nameof(theCount), 0, 65535);

        // Requests an LWord tag with ulong elements, which matches the ulong[] buffer that
        // CreateInstance allocates. The cast throws InvalidCastException if the factory returns
        // another variable type.
        return (WordVector)PlcTag.Create(PlcDataType.LWord, typeof(ulong), theCount);
    }

    /// <summary>
    /// Creates a WordVector variable mapped onto the specified value.
    /// </summary>
    /// <param name="theValue">Value to map.</param>
    /// <param name="theCount">Number of elements.</param>
    /// <returns>The created variable.</returns>
    /// <exception cref="ArgumentOutOfRangeException">Count exceeds limit.</exception>
    public static WordVector Create61(PlcValue2 theValue, int theCount)
    {
        // Runs the same count check as Create, before the value reaches the factory.
        ArgumentGuard.ValidateInRange<int>(theCount, nameof(theCount), 0, 65535);

        // Passes the value to the factory so the new variable is mapped onto it rather than
        // standing alone.
        return (WordVector)PlcTag.Create(PlcDataType.LWord, typeof(ulong), theValue, theCount);
    }

    /// <summary>
    /// Creates a WordVector variable mapped onto the specified value with the given name.
    /// </summary>
    /// <param name="theValue">Value to map.</param>
    /// <param name="theName">Name of the variable.</param>
    /// <param name="theCount">Number of elements.</param>
    /// <returns>The created variable.</returns>
    /// <exception cref="ArgumentOutOfRangeException">Count exceeds limit.</exception>
    public static WordVector Create60(PlcValue2 theValue, TrimmedName theName, int theCount)
    {
        // Only the count is validated; the name is not checked here.
        ArgumentGuard.ValidateInRange<int>(theCount, nameof(theCount), 0, 65535);

        // Adds the name to the mapped-value call. The cast fails in the same way as in Create.
        return (WordVector)PlcTag.Create(PlcDataType.LWord, typeof(ulong), theValue, theName, theCount);
    }

    /// <inheritdoc />
    public override ITyped GetTypeInfo() => new UInt64Array(this);
}
