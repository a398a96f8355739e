/*
 * Base for tags that carry a typed value beside their descriptor and name: the value is set at
 * construction, defaults to default(T0), can be changed only by subclasses through SetValue and is
 * exposed boxed through IPlcValueSource.GetPayload.
 */
#pragma warning disable SA1649 // File name must match first type name
#region Internal Classes

internal abstract class ValueTag<T0> : Tag, IPlcValueSource, IPlcOperand, ISelfRelocatable<IPlcOperand>, IRelocatable
{
    private T0 value;

    protected ValueTag(TagDescriptor parReference, TagName parPLCItemName) : this(parReference, parPLCItemName, default(T0))
    {

    }

    protected ValueTag(TagDescriptor parReference, TagName parPLCItemName, T0 parValue) : base(parReference, parPLCItemName)
    {
        value = parValue;
    }

    public T0 GetValue()
    {
        return value;
    }

    protected void SetValue(T0 parValue)
    {
        value = parValue;
    }

    object IPlcValueSource.GetPayload()
    {
        return value;
    }

    public override string ToString()
    {
        object shownValue = value;
        if (shownValue == null) shownValue = string.Empty;
        // When the descriptor's Name equals the tag name, atl() is shown in place of the
        // descriptor's ToString(); a null value is shown as empty text.
        if (GetDataType().Name == GetName())
        {
            return string.Format("{0} ({1})@{2}", GetDataType().atl(), GetName(), shownValue);
        }

        return string.Format("{0} ({1})@{2}", GetDataType().ToString(), GetName(), shownValue);
    }
}
#endregion
#pragma warning restore SA1649 // File name must match first type name
