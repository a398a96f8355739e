/*
 * Stores data items keyed by their Name, so lookup by TagName works and adding a second item with
 * an equal name throws.
 */
using WelveTia.Advanced;
using System.Collections.ObjectModel;

internal sealed class NamedItemCollection : KeyedCollection<TagName, IDataItem> {
    public NamedItemCollection() {
    }

    protected override TagName GetKeyForItem(IDataItem e) {
        ArgumentGuard.aei((object)e, StringResolver.GetString(1496447536), false);
        return e.Name;
    }
}
