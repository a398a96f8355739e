/*
 * Wraps a tag as a container node. Item and filter children are built from the tag's data type,
 * and filters also from its current value. Setting either kind of children hands them, with this
 * node, to ResultWriter.WriteStatus.
 */
using System.Collections.Generic;
internal sealed class TagPageSource : TagItem, IPlcTagContainer, IHasStatus, System.ComponentModel.ISupportInitialize
{
	public TagPageSource(PlcTag tag)
		: base(tag)
	{
	}

	public void SetChildren(IEnumerable<TagAccessor2> accessors)
	{
		ResultWriter.WriteStatus(this, accessors);
	}

	public void SetChildren(IEnumerable<FilterItem> filters)
	{
		ResultWriter.WriteStatus(this, filters);
	}

	public IEnumerable<TagAccessor2> GetItems()
	{
		return TagAccessor2.CreateAll(GetDataType());
	}

	public IEnumerable<FilterItem> GetChildren()
	{
		return FilterItem.CreateAll(GetDataType(), GetValue());
	}

	protected override ScopeNode CreateItem(IPlcNode node)
	{
		// A null node is rejected before it is wrapped in a new ItemGroupNode.
		ArgumentGuard.ValidateNotNull(node, StringTable.Get(1156724440), false);
		return new ItemGroupNode(node);
	}
}
