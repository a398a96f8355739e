/*
 * Node for one member of a data type, built by TagItem.CreateItem: it describes the member's type
 * and, where the member is a value node, starts from that node's value.
 */
internal class PropertyBinding : TagItem
{
	public PropertyBinding(IPlcNode node)
		: base(GetNodeDataType(node))
	{
		IPlcRecordNode valueNode = node as IPlcRecordNode;
		if (valueNode != null)
		{
			SetValue(valueNode.GetValue());
		}
	}

	private static PlcTag GetNodeDataType(IPlcNode node)
	{
		ArgumentGuard.ValidateNotNull(node, StringTable.GetString(1156724440), false);
		return node.GetDataType();
	}
}
