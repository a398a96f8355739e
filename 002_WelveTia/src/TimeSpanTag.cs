/*
 * Time-span tag on an S5 time type. Every constructor ends in the one that rejects values outside
 * S5TimeType.MinValue to MaxValue, and constructors given no value start at MinValue.
 */
using System;

using Welrator.Advanced;

internal sealed class TimeSpanTag : TaggedConnection<TimeSpan>
{
    public TimeSpanTag(TrimmedName name)
        : this(name, S5TimeType.MinValue)
    {
    }
    public TimeSpanTag(TrimmedName name, TimeSpan value)
        : this(S5TimeType.GetInstance(), name, value)
    {
    }
    public TimeSpanTag(PlcValue2 location, TrimmedName name)
        : this(S5TimeType.Create39(location), name, S5TimeType.MinValue)
    {
    }
    public TimeSpanTag(PlcValue2 location, TrimmedName name, TimeSpan value)
        : this(S5TimeType.Create39(location), name, value)
    {
    }
    public TimeSpanTag(S5TimeType type, TrimmedName name)
        : this(type, name, S5TimeType.MinValue)
    {
    }
    public TimeSpanTag(S5TimeType type, TrimmedName name, TimeSpan value)
        : base((PlcTag)type, name, value)
    {
        if (value < S5TimeType.MinValue || value > S5TimeType.MaxValue)
        {
            throw new ArgumentOutOfRangeException(StringTable.GetString(1156723763));
        }
    }
    /// <summary>
    /// Throws when location is null. A directly addressable data type returns this tag unchanged;
    /// otherwise the result is a new tag built from the relocated type, GetLocation() and Tag(),
    /// with the label copied.
    /// </summary>
    public override IPlcNode WithLocation(PlcValue2 location)
    {
        ArgumentGuard.ValidateNotNull(location, StringTable.GetString(1156722583), false);
        if (GetDataType().IsDirectlyAddressable())
        {
            return this;
        }
        var tag = new TimeSpanTag((S5TimeType)GetDataType().WithSource(location), GetLocation(), Tag());
        tag.SetLabel(GetDisplayText());
        return tag;
    }
    /// <summary>
    /// Performs the same rebuild with the given type; the S5TimeType cast fails for any other type.
    /// </summary>
    protected override TypeBinding WithDataType(PlcTag type)
    {
        var tag = new TimeSpanTag((S5TimeType)type, GetLocation(), Tag());
        tag.SetLabel(GetDisplayText());
        return tag;
    }
}
