/// <summary>
/// Describes the Word data type for ushort values, with a default value of 0. Default builds one
/// shared instance on first use, under a lock, so concurrent callers get the same object. Create
/// and CreateWithOptions build new instances for an address and an optional key, and GetSessionInfo
/// wraps this instance in a UShortTag.
/// </summary>
internal sealed class WordTag : DeviceSessionBase
{
    private static WordTag? defaultTag;

    internal WordTag(ExpressionHost host)
        : base(host)
    { }

    private static readonly object syncObj = new object();

    public static WordTag Default()
    {
        lock (syncObj)
        {
            if (defaultTag == null)
            {
                defaultTag = (WordTag)Address2.Create(DataType.Word, typeof(ushort));
            }
        }
        return defaultTag;
    }

    public override object DefaultValue
    {
        get
        {
            return (ushort)0;
        }
    }

    public static WordTag Create(Address address)
    {
        return (WordTag)Address2.Create(DataType.Word, typeof(ushort), address);
    }

    public static WordTag CreateWithOptions(Address address, CacheKey key)
    {
        return (WordTag)Address2.Create(DataType.Word, typeof(ushort), address, key);
    }

    public override IDescriptor GetSessionInfo()
    {
        return new UShortTag(this);
    }
}
