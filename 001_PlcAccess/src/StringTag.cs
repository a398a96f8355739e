using System;

/// <summary>
/// Represents a tag value holding text data.
/// </summary>
/// <typeparam name="T0">Type of array area code.</typeparam>
/// <typeparam name="T1">Type of the data of the operand.</typeparam>
internal sealed class StringTag<T0, T1> : TypedValueBase<T0, T1>
{
    /// <summary>
    /// Initializes a new <see cref="StringTag{T0, T1}"/> instance.
    /// </summary>
    /// <param name="descriptor">Descriptor of this tag.</param>
    /// <param name="value">Initial value of this tag.</param>
    public StringTag(TagDescriptor descriptor, T1 value) : base(descriptor, value)
    {
        // Only string-typed addresses are accepted. Any other value type throws
        // NotSupportedException before the initial value is set.
        if (this.GetAddress().GetValueType() == PlcValueType.String)
        {
            // ReadRaw passes default(String), so the handler receives null as its value argument.
            this.ReadRaw<String>(new ReadHandler<String>(this.TransferString));
        }
        else
        { throw new NotSupportedException(); }
        // This runs the override below, which writes the value through TransferString before
        // storing it.
        this.SetValue((Object)value);
    }
    /// <inheritdoc/>
    public override Object GetValue()
    {
        return base.GetValue();
    }
    /// <inheritdoc/>
    public override void SetValue(Object value)
    {
        if (this.GetAddress().GetValueType() == PlcValueType.String)
        {
            // A non-string value throws InvalidCastException here, before the base value is
            // updated.
            String rawValue = (String)value;
            this.WriteRaw<String>(new WriteHandler<String>(this.TransferString), rawValue);
        }
        base.SetValue(value);
    }
    /// <summary>
    /// Writes the raw value through the write method.
    /// </summary>
    /// <typeparam name="TRawData">Type of the raw value.</typeparam>
    /// <param name="writer">Write delegate function.</param>
    /// <param name="rawValue">Raw value to be written.</param>
    private void WriteRaw<TRawData>(WriteHandler<TRawData> writer, TRawData rawValue)
    {
        Connection raw = this.GetAddress().GetConnection();
        TRawData data = rawValue;
        // An area number of -1 is sent as 0. The area character comes from the standard notation.
        writer(TypeCodes.GetCharCode(raw.GetAreaType()), raw.GetAreaNumber() == -1 ? 0 : raw.GetAreaNumber(), raw.GetByteOffset(), data);
    }
    /// <summary>
    /// Calls the read method.
    /// </summary>
    /// <typeparam name="TRawData">Type of the raw value.</typeparam>
    /// <param name="reader">Read delegate function.</param>
    private void ReadRaw<TRawData>(ReadHandler<TRawData> reader)
    {
        Connection raw = this.GetAddress().GetConnection();
        TRawData data;
        data = default(TRawData);
        // The handler's return value is discarded, as in WriteRaw.
        reader(TypeCodes.GetCharCode(raw.GetAreaType()), raw.GetAreaNumber() == -1 ? 0 : raw.GetAreaNumber(), raw.GetByteOffset(), data);
    }
    private delegate Int32 WriteHandler<T2>(Char areaCode, Int32 areaNumber, Int32 offset, T2 value);
    private delegate Int32 ReadHandler<T2>(Char areaCode, Int32 areaNumber, Int32 offset, T2 value);
}
