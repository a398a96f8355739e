/*
 * Groups tags under a record source. It shows the record's member tags as accessors or filter
 * items and writes them back through ResultWriter. New child instances pair a record with a data
 * item.
 */
using Welrator.Advanced;

internal sealed class RecordGroupNode : SourceTag, IPlcTagContainer, IHasStatus, global::System.ComponentModel.ISupportInitialize
{
	public RecordGroupNode(DynamicRecord record) : base(record)
	{
	}

	/// <summary>
	/// The area (block) of the record's address, by which the connection groups records.
	/// </summary>
	public BlockAddress Operand => GetDataType().Create().GetArea();

	/// <summary>
	/// The byte number of the record's address within its area.
	/// </summary>
	public int Offset => GetDataType().Create().GetByteOffset();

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

	protected override ScopeNode CreateChildNode(DynamicRecord record, DataItemBase item)
	{
		// Both the record and the item must be non-null; the instance returned is an ItemGroup
		// built from them.
		ArgumentGuard.ValidateNotNull(record, StringTable.Get(1156721951), false);
		ArgumentGuard.ValidateNotNull(item, StringTable.Get(1156724440), false);
		return new ItemGroup(record, item);
	}
}
