/// <summary>
/// Byte array value with its name.
/// </summary>
internal sealed class ByteSlice : ShapedArray<byte>
{
    /// <summary>
    /// Initializes a new instance of the <see cref="ByteSlice"/> class.
    /// </summary>
    /// <param name="name">Name.</param>
    /// <param name="length">Number of bytes.</param>
    public ByteSlice(TrimmedName name, int length)
        : this(ByteArrayValue.Create(length), name)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ByteSlice"/> class.
    /// </summary>
    /// <param name="source">Source value.</param>
    /// <param name="name">Name.</param>
    /// <param name="length">Number of bytes.</param>
    public ByteSlice(PlcValue2 source, TrimmedName name, int length)
        : this(ByteArrayValue.Create27(source, length), name)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ByteSlice"/> class.
    /// </summary>
    /// <param name="value">Byte array value.</param>
    /// <param name="name">Name.</param>
    public ByteSlice(ByteArrayValue value, TrimmedName name)
        : base(value, name)
    {
    }

    /// <summary>
    /// Gets a copy bound to the given location.
    /// </summary>
    /// <param name="location">Location to bind to.</param>
    /// <returns>This instance when directly addressable, otherwise a new node.</returns>
    public override IPlcNode WithLocation(PlcValue2 location)
    {
        // A null location is refused before the data type is consulted.
        ArgumentGuard.ValidateNotNull(location, nameof(location), false);
        // A directly addressable data type needs no rebinding, so the same instance is returned
        // and the location is not used.
        if (this.GetDataType().IsDirectlyAddressable())
        {
            return this;
        }

        // Otherwise the byte array type is rebound to the new source and wrapped in a new slice
        // built with this.GetLocation(); the cast requires WithSource to return a ByteArrayValue.
        var slice = new ByteSlice((ByteArrayValue)this.GetDataType().WithSource(location), this.GetLocation());
        // The display text is copied as the label, so the copy shows the same text as this slice.
        slice.SetLabel(this.GetDisplayText());
        return slice;
    }

    /// <summary>
    /// Gets a copy using the given data type.
    /// </summary>
    /// <param name="dataType">Data type.</param>
    /// <returns>New node.</returns>
    protected override TypeBinding WithDataType(PlcTag dataType)
    {
        // Built the same way as in WithLocation but from the caller's type, which must be a
        // ByteArrayValue or the cast throws.
        var slice = new ByteSlice((ByteArrayValue)dataType, this.GetLocation());
        slice.SetLabel(this.GetDisplayText());
        return slice;
    }
}
