/// <summary>
/// Holds a ushort value tagged with a WordTag and a cache key. Every constructor chains down to the
/// last one, which fills in a tag from WordTag.Default or WordTag.Create and a default value of
/// zero when none is given.
/// </summary>
internal sealed class UShortValue : ValueTag<ushort>
{
    public UShortValue(CacheKey key) : this(key, (ushort)0)
    {
    }

    public UShortValue(CacheKey key, ushort defaultValue) : this(WordTag.Default(), key, defaultValue)
    {
    }

    public UShortValue(Address address, CacheKey key) : this(WordTag.Create(address), key)
    {
    }

    public UShortValue(Address address, CacheKey key, ushort defaultValue) : this(WordTag.Create(address), key, defaultValue)
    {
    }

    public UShortValue(WordTag type, CacheKey key) : this(type, key, (ushort)0)
    {
    }

    public UShortValue(WordTag type, CacheKey key, ushort defaultValue) : base(type, key, defaultValue)
    {
    }

    public override BoundNode Retarget(Address address)
    {
        Guard.CheckArgument(address, ResourceStrings2.GetString(-1955383936), false);
        // An empty tag has nothing to bind to, so the same instance is returned instead of a copy.
        if (Tag().IsEmpty())
        {
            return this;
        }

        // The copy keeps the tag name and the stored value, so only the tag changes; Wrap builds
        // its copy the same way.
        return new UShortValue((WordTag)Tag().Bind(address), TagName(), GetStoredValue());
    }

    protected override TagBase Wrap(Address2 tag)
    {
        return new UShortValue((WordTag)tag, TagName(), GetStoredValue());
    }
}
