/// <summary>
/// Float array.
/// </summary>
internal sealed class FloatView : ColumnBase<float>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="FloatView"/> class.
    /// </summary>
    /// <param name="key">The key.</param>
    /// <param name="totalRows">The total rows.</param>
    public FloatView(CacheKey key, int totalRows) : this(RealArrayValue.Create(totalRows), key)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatView"/> class.
    /// </summary>
    /// <param name="address">The source address.</param>
    /// <param name="key">The key.</param>
    /// <param name="totalRows">The total rows.</param>
    public FloatView(Address address, CacheKey key, int totalRows) : this(RealArrayValue.Create(address, totalRows), key)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="FloatView"/> class.
    /// </summary>
    /// <param name="array">The array.</param>
    /// <param name="key">The key.</param>
    public FloatView(RealArrayValue array, CacheKey key) : base(array, key)
    {
    }

    /// <summary>
    /// Returns this same instance when the tag check succeeds. Otherwise it builds a new view over
    /// the rebound array, under the same tag name.
    /// </summary>
    public override BoundNode Rebind(Address address)
    {
        // The address is validated before the tag is read.
        Guard.bqp(address, ResourceStrings2.GetString(-1955383936), false);
        if (Tag().deb())
        {
            return this;
        }
        return new FloatView((RealArrayValue)Tag().ddw(address), TagName());
    }

    /// <summary>
    /// The address must be a RealArrayValue, or the cast throws InvalidCastException.
    /// </summary>
    protected override TagBase Wrap(Address2 address)
    {
        return new FloatView((RealArrayValue)address, TagName());
    }
}
