/*
 * Fills a binding list with one ValueNode for each entry that EntryList supplies for the enum
 * type, so enum values can be bound to UI lists.
 */
using System;
using System.ComponentModel;

using Welrator.Advanced;
using Welrator.Advanced.WelratorS7;

internal sealed class EnumBindingList<T0> : BindingList<ValueNode<T0>> where T0 : new()
{
	public EnumBindingList()
	{
		// A type argument that is not an enum is rejected at construction with ArgumentException.
		if (!typeof(T0).IsEnum)
		{
			throw new ArgumentException(StringTable.Get(1156711546) + typeof(T0).Name + StringTable.Get(1156711529));
		}
		foreach (ValueNode<T0> item in new EntryList<T0>().GetEntries())
		{
			ValueNode<T0> copy = this.CloneItem(item);
			// Null copies are skipped, so the list holds only non-null entries.
			if (copy != null)
			{
				base.Add(copy);
			}
		}
	}

	protected ValueNode<T0> CloneItem(ValueNode<T0> value)
	{
		return new ValueNode<T0>(value.GetValue());
	}
}
