/*
 * Defines the metadata contract as virtual getters that return nullable strings from private
 * readonly fields. Derived classes such as DictionaryMetadata override these getters to supply
 * values from other storage.
 */
#nullable enable

[global::System.Reflection.Preserve]
internal abstract class MetadataBase
{
    private readonly string? title;
    private readonly string? summary;
    private readonly string? description;
    private readonly string? author;
    private readonly string? version;
    private readonly string? license;
    private readonly string? remarks;
    private readonly string? category;
    private readonly string? url;
    private readonly string? icon;
    private readonly string? tags;
    private readonly string? owner;

    /// <summary>
    /// Only derived types can call this, and it takes no values for the fields.
    /// </summary>
    protected MetadataBase() { }

    public virtual string? GetTitle() => title;

    public virtual string? GetSummary() => summary;

    public virtual string? GetDescription() => description;

    public virtual string? GetAuthor() => author;

    public virtual string? GetVersion() => version;

    public virtual string? GetLicense() => license;

    public virtual string? GetRemarks() => remarks;

    public virtual string? GetCategory() => category;

    public virtual string? GetUrl() => url;

    public virtual string? GetIcon() => icon;

    public virtual string? GetTags() => tags;

    public virtual string? GetOwner() => owner;
}
