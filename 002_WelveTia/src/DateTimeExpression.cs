/*
 * Wraps a DateTime value together with a source and cache key, rejects values outside the PLC date
 * range, and lets callers rebind the value to another address. Every constructor funnels into the
 * source-key-value constructor, so the range check runs for each instance, including the copies
 * made by Retarget and Wrap.
 */
using System;

/// <summary>
/// An <see cref="T:ValueTag`1" /> that represents a <see cref="T:System.DateTime" /> value.
/// </summary>
internal sealed class DateTimeExpression : ValueTag<DateTime>
{
    public DateTimeExpression(CacheKey key) : this(key, DateTimeSource.DefaultValue)
    {
    }
    public DateTimeExpression(CacheKey key, DateTime value) : this(DateTimeSource.Create(), key, value)
    {
    }
    public DateTimeExpression(Address address, CacheKey key) : this(DateTimeSource.Create(address), key, DateTimeSource.DefaultValue)
    {
    }
    public DateTimeExpression(Address address, CacheKey key, DateTime value) : this(DateTimeSource.Create(address), key, value)
    {
    }
    public DateTimeExpression(DateTimeSource source, CacheKey key) : this(source, key, DateTimeSource.DefaultValue)
    {
    }
    public DateTimeExpression(DateTimeSource source, CacheKey key, DateTime value) : base(source, key, value)
    {
        // Constructors given no value pass DateTimeSource.DefaultValue, so that default must also
        // lie within these bounds or construction throws.
        if (value < PlcDateValue.MinDate || value > PlcDateValue.MaxDate)
        {
            throw new ArgumentOutOfRangeException(ResourceStrings2.GetString(-1955384591));
        }
    }
    public override BoundNode Retarget(Address address)
    {
        Guard.ArgumentNotNull(address, ResourceStrings2.GetString(-1955383936), false);
        // An absolute tag ignores the new address, so the same instance is returned instead of a
        // copy.
        if (Tag().IsAbsolute())
        {
            return this;
        }
        return new DateTimeExpression((DateTimeSource)Tag().Resolve(address), TagName(), GetStoredValue());
    }
    protected override TagBase Wrap(Address2 address)
    {
        return new DateTimeExpression((DateTimeSource)address, TagName(), GetStoredValue());
    }
}
