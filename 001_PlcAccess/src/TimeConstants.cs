/*
 * Holds a PLC date variable whose value must lie between TagDescriptor2.MinDate and MaxDate. Each
 * constructor that takes an Address converts it to a TagDescriptor2 and passes it on. Constructors
 * called without a value start at MinValue. The two constructors that finally reach the base check
 * the initial value and throw if it is outside the range. The Value setter checks the same range
 * and drops the time of day. Device reads and writes pass through that setter.
 */
using System;
using System.Diagnostics;
using WelveTia.Advanced;

internal sealed class TimeConstants : PlcVariable<DateTime>
{

    public TimeConstants(Address rParent) : this(rParent, MinValue)
    {
    }

    public TimeConstants(TagDescriptor2 rParent) : this(rParent, MinValue)
    {
    }

    public TimeConstants(Address rParent, DateTime pValue) : this(TagDescriptor2.FromAddress(rParent), pValue)
    {
    }

    public TimeConstants(TagDescriptor2 rParent, DateTime pValue) : base((TagDescriptor)rParent, pValue)
    {
        // The non-short-circuit | evaluates both comparisons, but the result is the same as ||; a
        // value equal to MinValue or to MaxValue is accepted.
        if (pValue < MinValue | pValue > MaxValue)
        {
            throw new ArgumentOutOfRangeException("Date not in Range");
        }
    }

    public TimeConstants(Address rParent, TagName pName) : this(rParent, pName, MinValue)
    {
    }

    public TimeConstants(TagDescriptor2 rParent, TagName pName) : this(rParent, pName, MinValue)
    {
    }

    public TimeConstants(Address rParent, TagName pName, DateTime pValue) : this(TagDescriptor2.FromAddress(rParent), pName, pValue)
    {
    }

    public TimeConstants(TagDescriptor2 rParent, TagName pName, DateTime pValue) : base((TagDescriptor)rParent, pName, pValue)
    {
        if (pValue < MinValue | pValue > MaxValue)
        {
            throw new ArgumentOutOfRangeException("Date not in Range");
        }
    }

    /// <summary>
    /// These static fields are used as default arguments by the constructors above, so they must be
    /// set before any instance is created.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DateTime MaxValue = TagDescriptor2.MaxDate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly DateTime MinValue = TagDescriptor2.MinDate;

    public override DateTime Value
    {
        get
        {
            return base.Value;
        }

        set
        {
            ArgumentGuard.NotNull((object)value, "Value", false);
            if (value < MinValue | value > MaxValue)
            {
                throw new ArgumentOutOfRangeException("DateTime out of Variable Range of: " + MinValue.ToString() + " ... " + MaxValue.ToString());
            }

            // Only the date part is stored, so 14:30 on a given day is saved as midnight of that
            // day.
            base.Value = value.Date;
        }

    }

    public override bool IsValidValue(object rValue)
    {
        var IsValid = base.IsValidValue(rValue);

        if (IsValid)
        {
            // The cast runs only after the base check has passed; the range test then uses the
            // same inclusive bounds as the setter.
            var pValue = (DateTime)rValue;
            IsValid = pValue >= MinValue & pValue <= MaxValue;
        }
        return IsValid;
    }

    protected override DateTime ReadFromDevice(PlcDeviceConnection rParent)
    {
        // The device result is assigned through the setter, so a date outside the range throws
        // here and any time part is cut off.
        Value = rParent.ReadDate((TagDescriptor2)(object)Type);
        return Value;
    }

    protected override IPlcVariable Clone(Connection rParent)
    {
        // The clone gets the connection cast to Address, along with the current name and value.
        return new TimeConstants((Address)rParent, Name, Value);
    }

    protected override void WriteToDevice(PlcDeviceConnection rParent, DateTime rValue)
    {
        // The device gets rValue unchanged; only the local copy is stored afterwards, through the
        // setter's range check and date truncation.
        rParent.WriteDate((TagDescriptor2)(object)Type, rValue);
        Value = rValue;
    }

}
