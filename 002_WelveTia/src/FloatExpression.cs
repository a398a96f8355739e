/*
 * Holds a float value with its source and cache key, defaults to 0 when no value is given, and can
 * be rebound to another address. Unlike the DateTime variant it has no range check, so any float,
 * NaN included, is accepted.
 */
using System;

/// <summary>
/// An <see cref="T:ValueTag`1" /> that represents a <see cref="T:System.Single" /> value.
/// </summary>
internal sealed class FloatExpression : ValueTag<float>
{
    public FloatExpression(CacheKey key) : this(key, 0f)
    {
    }
    public FloatExpression(CacheKey key, float value) : this(FloatSource.Create(), key, value)
    {
    }
    public FloatExpression(Address address, CacheKey key) : this(FloatSource.Create(address), key)
    {
    }
    public FloatExpression(Address address, CacheKey key, float value) : this(FloatSource.Create(address), key, value)
    {
    }
    public FloatExpression(FloatSource source, CacheKey key) : this(source, key, 0f)
    {
    }
    public FloatExpression(FloatSource source, CacheKey key, float value) : base(source, key, value)
    {
    }
    public override BoundNode Retarget(Address address)
    {
        Guard.ArgumentNotNull(address, ResourceStrings2.GetString(-1955383936), false);
        if (Tag().IsAbsolute())
        {
            return this;
        }
        // Only relative tags reach this point: the source is resolved against the address, and the
        // name and current stored value carry over into the new instance.
        return new FloatExpression((FloatSource)Tag().Resolve(address), TagName(), GetStoredValue());
    }
    protected override TagBase Wrap(Address2 address)
    {
        return new FloatExpression((FloatSource)address, TagName(), GetStoredValue());
    }
}
