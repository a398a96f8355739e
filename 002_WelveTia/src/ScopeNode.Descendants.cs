/*
 * Walks the node tree depth first, yielding each node before the whole subtree of each child, in
 * child-collection order; a childless node yields only itself.
 */
using System.Collections;
using System.Collections.Generic;

internal abstract partial class ScopeNode
{
	#region Methods, internal

	/// <summary>
	/// Enumerates this node and all of its descendants.
	/// </summary>
	internal IEnumerable<ScopeNode> EnumerateDescendants()
	{
		yield return this;

		if (HasChildNodes())
		{
			foreach (ScopeNode nextChild in _mChilds)
			{
				foreach (ScopeNode subnode in nextChild.EnumerateDescendants())
				{
					yield return subnode;
				}
			}
		}
	}

	#endregion // Methods, internal
}
