/*
 * Binds a bool controller value to a name and a BooleanValue type, using the same structure as
 * CharFeature. The value defaults to false and the type to the shared instance, and both
 * WithLocation and the rebinding override build copies that keep the name, value and display
 * label.
 */
#nullable enable

internal sealed class BoolFeature : TaggedConnection<bool>
{
    public BoolFeature(TrimmedName name)
        : this(name, false)
    {
    }

    public BoolFeature(TrimmedName name, bool value)
        : this(BooleanValue.GetShared(), name, value)
    {
    }

    public BoolFeature(PlcValue2 source, TrimmedName name)
        : this(BooleanValue.Create28(source), name)
    {
    }

    public BoolFeature(PlcValue2 source, TrimmedName name, bool value)
        : this(BooleanValue.Create28(source), name, value)
    {
    }

    public BoolFeature(BooleanValue dataType, TrimmedName name)
        : this(dataType, name, false)
    {
    }

    public BoolFeature(BooleanValue dataType, TrimmedName name, bool value)
        : base(dataType, name, value)
    {
    }

    /// <summary>
    /// The location must be non-null either way; this instance is returned unchanged when its type
    /// is directly addressable.
    /// </summary>
    public override IPlcNode WithLocation(PlcValue2 location)
    {
        ArgumentGuard.ValidateNotNull(location, StringTable.aqh(1156722583), false);
        if (GetDataType().IsDirectlyAddressable())
        {
            return this;
        }

        BoolFeature feature = new BoolFeature((BooleanValue)(object)GetDataType().WithSource(location), GetLocation(), Tag());
        feature.SetLabel(GetDisplayText());
        return feature;
    }

    /// <summary>
    /// A non-null type that is not a BooleanValue throws InvalidCastException at this cast.
    /// </summary>
    protected override TypeBinding WithDataType(PlcTag dataType)
    {
        BoolFeature feature = new BoolFeature((BooleanValue)(object)dataType, GetLocation(), Tag());
        feature.SetLabel(GetDisplayText());
        return feature;
    }
}
