/*
 * Indexes dynamic nodes by their Name. A null item fails the guard, and duplicate names are
 * rejected by KeyedCollection.
 */
using System.Collections.ObjectModel;

internal sealed class SymbolCollection : KeyedCollection<CacheKey, DynamicNode>
{
	public SymbolCollection()
	{
	}

	protected override CacheKey GetKeyForItem(DynamicNode item)
	{
		Guard.NotNull(item, ResourceStrings2.GetString(-1955383911), false);
		return item.Name;
	}
}
