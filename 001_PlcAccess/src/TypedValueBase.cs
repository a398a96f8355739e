/// <summary>
/// Typed wrappers over TagReader's object value: GetValue2 casts it to T1, and SetValue boxes it.
/// </summary>
internal abstract class TypedValueBase<T0, T1> : TagReader
{
    protected TypedValueBase(TagDescriptor descriptor, T1 value) : base(descriptor, (object)value)
    {
    }

    public virtual T1 GetValue2()
    {
        return (T1)GetValue();
    }

    public virtual void SetValue(T1 value)
    {
        SetValue((object)value);
    }
}
