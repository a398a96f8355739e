/*
 * Groups tags under one node. Its member tags are read out as accessors or filter items taken from
 * its data type and value, and they are written back through ResultWriter. Child items are built
 * as further ItemGroupNode instances.
 */
using Welrator.Advanced;

internal sealed class ItemGroupNode : PropertyBinding, IPlcTagContainer, IHasStatus, global::System.ComponentModel.ISupportInitialize
{
	public ItemGroupNode(IPlcNode node) : base(node)
	{
	}

	public void SetChildren(System.Collections.Generic.IEnumerable<TagAccessor2> items)
	{
		ResultWriter.WriteStatus((IPlcTagContainer)this, items);
	}

	public void SetChildren(System.Collections.Generic.IEnumerable<FilterItem> items)
	{
		ResultWriter.WriteStatus((IPlcTagContainer)this, items);
	}

	public System.Collections.Generic.IEnumerable<TagAccessor2> GetItems()
	{
		return TagAccessor2.CreateAll(this.GetDataType());
	}

	public System.Collections.Generic.IEnumerable<FilterItem> GetChildren()
	{
		return FilterItem.CreateAll(this.GetDataType(), this.GetValue());
	}

	protected override ScopeNode CreateItem(IPlcNode node)
	{
		// A null node is rejected before a child node is built for it.
		ArgumentGuard.ValidateNotNull(node, StringTable.Get(1156724440), false);
		return new ItemGroupNode(node);
	}
}
