/// <summary>
/// Binds a byte value to a location through a byte data type. Every constructor funnels into the
/// last one. When no type is given, it uses one from ByteValueType.GetInstance, optionally for a
/// given source, and it uses a value of zero when none is given. WithLocation and WithDataType
/// build copies that keep the location, value and label.
/// </summary>
internal sealed class ByteTaggedConnection : TaggedConnection<byte>
{
    public ByteTaggedConnection(TrimmedName location)
        : this(location, 0)
    {
    }

    public ByteTaggedConnection(TrimmedName location, byte value)
        : this(ByteValueType.GetInstance(), location, value)
    {
    }

    public ByteTaggedConnection(PlcValue2 source, TrimmedName location)
        : this(ByteValueType.GetInstance(source), location)
    {
    }

    public ByteTaggedConnection(PlcValue2 source, TrimmedName location, byte value)
        : this(ByteValueType.GetInstance(source), location, value)
    {
    }

    public ByteTaggedConnection(ByteValueType type, TrimmedName location)
        : this(type, location, 0)
    {
    }

    public ByteTaggedConnection(ByteValueType type, TrimmedName location, byte value)
        : base(type, location, value)
    {
    }

    public override IPlcNode WithLocation(PlcValue2 source)
    {
        global::ArgumentGuard.ValidateNotNull(source, StringTable.GetString(1156722583), false);
        // A directly addressable type needs no rebinding, so the same node is returned instead of
        // a copy.
        if (GetDataType().IsDirectlyAddressable())
        {
            return this;
        }
        // The copy carries the data type rebound to source. The label is copied separately because
        // no constructor takes it.
        ByteTaggedConnection result = new ByteTaggedConnection((ByteValueType)GetDataType().WithSource(source), GetLocation(), Tag());
        result.SetLabel(GetDisplayText());
        return result;
    }

    protected override TypeBinding WithDataType(PlcTag type)
    {
        // The cast throws InvalidCastException unless type is a ByteValueType.
        ByteTaggedConnection result = new ByteTaggedConnection((ByteValueType)type, GetLocation(), Tag());
        result.SetLabel(GetDisplayText());
        return result;
    }
}
