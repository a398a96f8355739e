/*
 * NamedItemCollection, moved out of SyleTix.Advanced.Com.cs.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welrator.Advanced;

/// <summary>
/// Keyed by each record's Name; KeyedCollection rejects a second item with a key already present.
/// </summary>
internal sealed class NamedItemCollection : KeyedCollection<TrimmedName, DynamicRecord>
{
	public NamedItemCollection()
	{
	}

	protected override TrimmedName GetKeyForItem(DynamicRecord item)
	{
		ArgumentGuard.ValidateNotNull(item, StringTable.GetString(1156722680), false);
		return item.Name;
	}
}
