/*
 * Exposes a StateProviderBase list read-only. ReadOnlyCollection wraps the list without copying
 * it, so later changes show through.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reflection;

[Preserve]
internal sealed class ReadOnlyCollectionWrapper : ReadOnlyCollection<StateProviderBase>
{
	public ReadOnlyCollectionWrapper(IList<StateProviderBase> list)
		: base(list)
	{
	}
}
