/// <summary>
/// Answers the untyped ReadValue by boxing the typed result of ReadValue2.
/// </summary>
abstract class GenericValue<T0, T1> : TagAccessor2
{
    public abstract T1 ReadValue2();

    protected GenericValue(PlcTag plcTag)
        : base(plcTag) { }

    public override object ReadValue()
    {
        return ReadValue2();
    }
}
