/// <summary>
/// Char session that exposes a lazily created shared instance or fresh ones from ddw with
/// DataType.Char. It defaults to '\0' and is described by a CharVariable.
/// </summary>
internal sealed class CharBinding : DeviceSessionBase
{
    private static CharBinding instance;

    internal CharBinding(ExpressionHost e) : base(e) { }

    private static readonly object syncRoot = new object();

    public static CharBinding Instance()
    {
        // Locking makes concurrent first calls share a single instance.
        lock (syncRoot)
        {
            if (instance == null)
            {
                instance = (CharBinding)ddw(DataType.Char, typeof(char));
            }
        }

        return instance;
    }

    public override object DefaultValue() => '\0';

    public static CharBinding Create(Address e) => (CharBinding)ddw(DataType.Char, typeof(char), e);

    public static CharBinding Create(Address e, CacheKey @as) => (CharBinding)ddw(DataType.Char, typeof(char), e, @as);

    public override IDescriptor GetSessionInfo() => new CharVariable(this);
}
