/*
 * Node over a dynamic record: the record is its value and the record's type its data type, and
 * each member of an attached record gets a child node from CreateChildNode. Subclasses choose the
 * kind of child node, and may keep the record they read from apart from the one they attach.
 */
using System.Diagnostics;

internal abstract class SourceTag : ScopeNode
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DynamicRecord record;

	protected SourceTag(DynamicRecord record)
	{
		ArgumentGuard.ValidateNotNull(record, StringTable.Get(1156721951), false);
		this.record = record;
		// AttachRecord is virtual and runs before the subclass constructor body.
		AttachRecord(record);
	}

	public DynamicRecord GetRecord()
	{
		return record;
	}

	public override PlcTag GetDataType()
	{
		return record.Type;
	}

	public override object GetValue()
	{
		return record;
	}

	public override void SetValue(object value)
	{
		record = (DynamicRecord)value;
		AttachRecord(record);
	}

	/// <summary>
	/// Replaces the child nodes by one node for each member of the given record.
	/// </summary>
	protected virtual void AttachRecord(DynamicRecord record)
	{
		ArgumentGuard.ValidateNotNull(record, StringTable.Get(1156721951), false);
		OwnedItemCollection children = GetChildNodes();
		children.Clear();
		foreach (DataItemBase member in record.Members)
		{
			children.Add(CreateChildNode(record, member));
		}
	}

	protected abstract ScopeNode CreateChildNode(DynamicRecord record, DataItemBase item);
}
