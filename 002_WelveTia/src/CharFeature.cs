/*
 * Binds a char controller value to a name and a CharDataType. The constructors default the value
 * to '\0' and the type to either the shared instance or one created for a given source.
 * WithLocation and the rebinding override both build a new instance that carries over the name,
 * the current value and the display label.
 */
#nullable enable

internal sealed class CharFeature : TaggedConnection<char>
{
    public CharFeature(TrimmedName name)
        : this(name, '\0')
    {
    }

    public CharFeature(TrimmedName name, char value)
        : this(CharDataType.GetInstance(), name, value)
    {
    }

    public CharFeature(PlcValue2 source, TrimmedName name)
        : this(CharDataType.Create41(source), name)
    {
    }

    public CharFeature(PlcValue2 source, TrimmedName name, char value)
        : this(CharDataType.Create41(source), name, value)
    {
    }

    public CharFeature(CharDataType dataType, TrimmedName name)
        : this(dataType, name, '\0')
    {
    }

    public CharFeature(CharDataType dataType, TrimmedName name, char value)
        : base(dataType, name, value)
    {
    }

    /// <summary>
    /// The location must be non-null. A directly addressable data type ignores the location and
    /// returns this instance; otherwise the copy gets its type rebound to the location.
    /// </summary>
    public override IPlcNode WithLocation(PlcValue2 location)
    {
        ArgumentGuard.ValidateNotNull(location, StringTable.aqh(1156722583), false);
        if (GetDataType().IsDirectlyAddressable())
        {
            return this;
        }

        CharFeature feature = new CharFeature((CharDataType)(object)GetDataType().WithSource(location), GetLocation(), Tag());
        feature.SetLabel(GetDisplayText());
        return feature;
    }

    public override string ToString()
    {
        string text = Tag().ToString();
        text = ((text != null) ? (StringTable.aqh(1156722525) + text + StringTable.aqh(1156722525)) : StringTable.aqh(1156722512));
        // When the type's name equals this feature's name, the type's source is printed in its
        // place.
        if (GetDataType().Name == GetLocation())
        {
            return string.Format(StringTable.aqh(1156722501), GetDataType().GetSource(), GetLocation(), text);
        }

        return string.Format(StringTable.aqh(1156722559), GetDataType(), GetLocation(), text);
    }

    /// <summary>
    /// The given type is cast to CharDataType, so a non-null value of any other type throws
    /// InvalidCastException.
    /// </summary>
    protected override TypeBinding WithDataType(PlcTag dataType)
    {
        CharFeature feature = new CharFeature((CharDataType)(object)dataType, GetLocation(), Tag());
        feature.SetLabel(GetDisplayText());
        return feature;
    }
}
