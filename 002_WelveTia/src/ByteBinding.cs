/// <summary>
/// Byte-valued tag bound to a cache key. Every constructor funnels into the last one, with the
/// stored value defaulting to 0 and the data type defaulting to the shared ByteDataType or one
/// created from an address.
/// </summary>
internal sealed class ByteBinding : ValueTag<byte>
{
    public ByteBinding(CacheKey e) : this(e, (byte)0) { }

    public ByteBinding(CacheKey e, byte @as) : this(ByteDataType.GetInstance(), e, @as) { }

    public ByteBinding(Address e, CacheKey @as) : this(ByteDataType.Create(e), @as) { }

    public ByteBinding(Address e, CacheKey @as, byte by) : this(ByteDataType.Create(e), @as, by) { }

    public ByteBinding(ByteDataType e, CacheKey @as) : this(e, @as, (byte)0) { }

    public ByteBinding(ByteDataType e, CacheKey @as, byte by) : base((Address2)e, @as, by) { }

    public override BoundNode Retarget(Address e)
    {
        Guard.bqp(e, ResourceStrings2.GetString(-1955383936), false);

        var context = this.Tag();
        // When the context reports deb, this binding is kept as is rather than rebuilt.
        if (context.deb())
        {
            return this;
        }

        // Otherwise the copy keeps the same tag name and stored value.
        return new ByteBinding((ByteDataType)context.ddw(e), this.TagName(), this.GetStoredValue());
    }

    protected override TagBase Wrap(Address2 e)
    {
        return new ByteBinding((ByteDataType)e, this.TagName(), this.GetStoredValue());
    }
}
