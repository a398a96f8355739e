/*
 * Defines a tag whose value is a TimeSpan confined to one day and which carries a time-of-day data
 * type, a name and the value. Every constructor leads to the one taking type, name and value,
 * which range-checks the value, and omitted values default to StartOfDay. The With methods rebuild
 * the tag around a new data type while keeping the name, value and display label.
 */
using System;
internal sealed class TimeoutPolicy : TaggedConnection<TimeSpan>
{
    public TimeoutPolicy(TrimmedName name)
        : this(name, TimeOfDayValueType.StartOfDay)
    {
    }

    public TimeoutPolicy(TrimmedName name, TimeSpan value)
        : this(TimeOfDayValueType.GetInstance(), name, value)
    {
    }

    public TimeoutPolicy(PlcValue2 source, TrimmedName name)
        : this(TimeOfDayValueType.Create55(source), name, TimeOfDayValueType.StartOfDay)
    {
    }

    public TimeoutPolicy(PlcValue2 source, TrimmedName name, TimeSpan value)
        : this(TimeOfDayValueType.Create55(source), name, value)
    {
    }

    public TimeoutPolicy(TimeOfDayValueType type, TrimmedName name)
        : this(type, name, TimeOfDayValueType.StartOfDay)
    {
    }

    public TimeoutPolicy(TimeOfDayValueType type, TrimmedName name, TimeSpan value)
        : base(type, name, value)
    {
        // The check runs after the base constructor and is inclusive at both ends. StartOfDay and
        // EndOfDay themselves are accepted, and anything outside throws
        // ArgumentOutOfRangeException.
        if (value < TimeOfDayValueType.StartOfDay || value > TimeOfDayValueType.EndOfDay)
        {
            throw new ArgumentOutOfRangeException(StringTable.Get(1156726300));
        }
    }

    public override IPlcNode WithLocation(PlcValue2 location)
    {
        ArgumentGuard.ValidateNotNull(location, StringTable.Get(1156722583), false);
        // A directly addressable data type needs no relocation, so the same instance is returned;
        // otherwise a copy bound to location is built.
        if (GetDataType().IsDirectlyAddressable())
        {
            return this;
        }

        TimeoutPolicy copy = new TimeoutPolicy((TimeOfDayValueType)(object)GetDataType().WithSource(location), GetLocation(), Tag());
        copy.SetLabel(GetDisplayText());
        return copy;
    }

    protected override TypeBinding WithDataType(PlcTag dataType)
    {
        TimeoutPolicy copy = new TimeoutPolicy((TimeOfDayValueType)(object)dataType, GetLocation(), Tag());
        copy.SetLabel(GetDisplayText());
        return copy;
    }
}
