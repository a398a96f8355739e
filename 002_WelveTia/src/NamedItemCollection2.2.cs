using System.Collections.ObjectModel;

/// <summary>
/// Represents a collection of items that are mapped to by their name.
/// </summary>
internal sealed class NamedItemCollection2 : KeyedCollection<CacheKey, ms>
{
    public NamedItemCollection2()
    {
    }

    /// <summary>
    /// Items are keyed by Name. A second item with an equal name makes Add throw, as
    /// KeyedCollection does.
    /// </summary>
    protected override CacheKey GetKeyForItem(ms item)
    {
        Guard.bqp(item, ResourceStrings2.GetString(-1955383911), false);

        return item.Name;
    }
}
