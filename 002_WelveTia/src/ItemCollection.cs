/*
 * Indexes tag values by their Name. A null item fails the guard, and KeyedCollection rejects a
 * second item with the same key.
 */
using System.Collections.ObjectModel;

internal sealed class ItemCollection : KeyedCollection<CacheKey, NativeValueBase>
{
	public ItemCollection()
	{
	}

	protected override CacheKey GetKeyForItem(NativeValueBase item)
	{
		Guard.NotNull(item, ResourceStrings2.GetString(-1955383911), false);
		return item.Name;
	}
}
