/*
 * Serves metadata from a string dictionary whose keys are the getter method names, such as
 * "GetTitle", overriding MetadataBase's getters with lookups. A missing key yields null unless the
 * getter falls back to another key. The dictionary is kept by reference, so later changes to it
 * show through.
 */
#nullable enable

using System.Collections.Generic;

[global::System.Reflection.Preserve]
internal sealed class DictionaryMetadata : MetadataBase
{
    private readonly Dictionary<string, string> properties;

    internal DictionaryMetadata(Dictionary<string, string> properties)
    {
        ArgumentGuard.ValidateNotNull(properties, nameof(properties), false);
        this.properties = properties;
    }

    public override string? GetTitle() => properties.TryGetValue(nameof(GetTitle), out var value) ? value : null;

    /// <summary>
    /// A missing summary falls back to the "GetRemarks" value.
    /// </summary>
    public override string? GetSummary() => properties.TryGetValue(nameof(GetSummary), out var value) ? value : GetRemarks();

    /// <summary>
    /// A missing description falls back to the "GetCategory" value.
    /// </summary>
    public override string? GetDescription() => properties.TryGetValue(nameof(GetDescription), out var value) ? value : GetCategory();

    public override string? GetAuthor() => properties.TryGetValue(nameof(GetAuthor), out var value) ? value : null;

    public override string? GetVersion() => properties.TryGetValue(nameof(GetVersion), out var value) ? value : null;

    public override string? GetLicense() => properties.TryGetValue(nameof(GetLicense), out var value) ? value : null;

    public override string? GetRemarks() => properties.TryGetValue(nameof(GetRemarks), out var value) ? value : null;

    public override string? GetCategory() => properties.TryGetValue(nameof(GetCategory), out var value) ? value : null;

    public override string? GetUrl() => properties.TryGetValue(nameof(GetUrl), out var value) ? value : null;

    /// <summary>
    /// Without its own key this returns the raw "GetFlag" string, even when that string would not
    /// parse as a bool.
    /// </summary>
    public string? GetAlternateValue() => properties.TryGetValue(nameof(GetAlternateValue), out var value) ? value : (properties.TryGetValue(nameof(GetFlag), out value) ? value : null);

    public override string? GetIcon() => properties.TryGetValue(nameof(GetIcon), out var value) ? value : null;

    public override string? GetTags() => properties.TryGetValue(nameof(GetTags), out var value) ? value : null;

    /// <summary>
    /// A missing or unparsable value gives false; bool.TryParse accepts "true" or "False"
    /// regardless of case.
    /// </summary>
    public bool GetFlag() => properties.TryGetValue(nameof(GetFlag), out var value) && bool.TryParse(value, out var result) ? result : false;

    /// <summary>
    /// A missing, unparsable, zero or negative value gives 1: "5" yields 5, while "0", "-3" and
    /// "abc" all yield 1.
    /// </summary>
    public int GetLimit() => properties.TryGetValue(nameof(GetLimit), out var value) && int.TryParse(value, out var result) && result > 0 ? result : 1;

    public override string? GetOwner() => properties.TryGetValue(nameof(GetOwner), out var value) ? value : null;
}
