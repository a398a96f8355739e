/// <summary>
/// Supplies short-typed values bound through Address2.Bind with DataType.Int. It offers one lazily
/// created shared instance, or new ones for a given address and optional cache key. Its default
/// value is a boxed zero short.
/// </summary>
internal sealed class ShortValue : DeviceSessionBase
{
    private static ShortValue _shared;

    internal ShortValue(ExpressionHost host) : base(host)
    {
    }

    private static readonly object _synchObject = new object();

    public static ShortValue GetShared()
    {
        // The lock makes the null check and the creation one step, so concurrent first calls
        // create only one shared instance.
        lock (_synchObject)
        {
            if (_shared == null)
            {
                _shared = (ShortValue)Address2.Bind(DataType.Int, typeof(short));
            }
        }

        return _shared;
    }

    public override object GetDefaultValue() => (short)0;

    public static ShortValue Create(Address address)
    {
        return (ShortValue)Address2.Bind(DataType.Int, typeof(short), address);
    }

    public static ShortValue CreateWithOptions(Address address, CacheKey key)
    {
        return (ShortValue)Address2.Bind(DataType.Int, typeof(short), address, key);
    }

    public override IDescriptor GetSessionInfo() => new ValueDescriptor(this);
}
