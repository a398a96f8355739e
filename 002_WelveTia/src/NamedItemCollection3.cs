/*
 * Collection of named items looked up by their Name; adding a null item is rejected through
 * ArgumentGuard.
 */
using System.Collections.ObjectModel;

using Welrator.Advanced;

internal sealed class NamedItemCollection3 : KeyedCollection<TrimmedName, INamed>
{
    public NamedItemCollection3()
    {
    }
    protected override TrimmedName GetKeyForItem(INamed item)
    {
        ArgumentGuard.ValidateNotNull(item, StringTable.GetString(1156722680), false);
        return item.Name;
    }
}
