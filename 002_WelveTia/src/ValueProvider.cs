/// <summary>
/// Provider exposing a typed T1 value, boxed on demand through GetValue.
/// </summary>
internal abstract class ValueProvider<T0, T1> : Provider
{
    public abstract T1 GetValue();

    protected ValueProvider(Address2 e) : base(e) { }

    public override object GetBoxedValue() => this.GetValue();
}
