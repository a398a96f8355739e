/// <summary>
/// Describes a tag holding a double value.
/// </summary>
internal sealed class DoubleVariable : ValueTag<double>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleVariable"/> class.
    /// </summary>
    public DoubleVariable(CacheKey name) : this(name, 0d)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleVariable"/> class.
    /// </summary>
    public DoubleVariable(CacheKey name, double value) : this(rm.dbu(), name, value)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleVariable"/> class.
    /// </summary>
    public DoubleVariable(Address address, CacheKey name) : this(rm.dbu(address), name)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleVariable"/> class.
    /// </summary>
    public DoubleVariable(Address address, CacheKey name, double value) : this(rm.dbu(address), name, value)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleVariable"/> class.
    /// </summary>
    public DoubleVariable(rm value, CacheKey name) : this(value, name, 0d)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="DoubleVariable"/> class.
    /// </summary>
    public DoubleVariable(rm value, CacheKey name, double term) : base(value, name, term)
    {
    }

    #region Data

    public override BoundNode Retarget(Address address)
    {
        Guard.bqp(address, ResourceStrings2.GetString(-1955383936), false);

        // When Tag().deb() is true, the same instance is returned instead of a retargeted copy.
        return Tag().deb()
            ? this
            : new DoubleVariable((rm)Tag().ddw(address), TagName(), GetStoredValue());
    }

    /// <summary>
    /// Rebuilds this variable on a new configuration. It keeps the name and value, and the cast
    /// requires the configuration to be an rm.
    /// </summary>
    protected override TagBase Wrap(Address2 configuration)
    {
        return new DoubleVariable((rm)configuration, TagName(), GetStoredValue());
    }
    #endregion
}
