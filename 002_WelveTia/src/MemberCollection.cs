/*
 * Keeps DeviceVariable members keyed by their Key(). As a KeyedCollection it throws
 * ArgumentException when a second member with an existing key is added. AddMember wraps a
 * NativeValueBase in a NamedMember under the given name before adding it.
 */
using System.Collections.Generic;

#region Using Directives
#endregion

#region Code

internal sealed class MemberCollection : System.Collections.ObjectModel.KeyedCollection<CacheKey, DeviceVariable>
{
	#region Construction

	public MemberCollection()
	{
	}

	public MemberCollection(IEnumerable<DeviceVariable> collection)
	{
		foreach (DeviceVariable value in collection)
		{
			Add(value);
		}
	}

	#endregion

	#region Members

	public NamedMember AddMember(string name, NativeValueBase instance)
	{
		NamedMember add = new NamedMember((CacheKey)name, instance);
		Add(add);
		return add;
	}

	protected override CacheKey GetKeyForItem(DeviceVariable item)
	{
		Guard.NotNull(item, ResourceStrings2.GetString(-1955383911), false);
		return item.Key();
	}

	#endregion
}

#endregion
