using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;

/// <summary>
/// Tree node whose children are built from the descriptor's members, one per member, at
/// construction.
/// </summary>
internal class TypeNode : TreeNodeBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DynamicNode node;

	public TypeNode(DynamicNode node)
	{
		Guard.ArgumentNotNull(node, ResourceStrings2.GetString(-1955384556), false);
		this.node = node;
		// Virtual call from the constructor, so derived overrides run before their own
		// constructors.
		BuildChildren(this.node);
	}

	public DynamicNode GetDescriptor()
	{
		return node;
	}

	[SpecialName]
	public override Address2 DataType()
	{
		return (node == null) ? null : node.Type;
	}

	[SpecialName]
	public override object Value()
	{
		return node;
	}

	[SpecialName]
	public override void DataType(object value)
	{
		// A value that is not a DynamicNode sets the descriptor to null.
		node = value as DynamicNode;
	}

	protected virtual void BuildChildren(DynamicNode node)
	{
		Guard.ArgumentNotNull(node, ResourceStrings2.GetString(-1955384556), false);
		MemberCollection members = node.Members;
		// Empty member lists leave the child list untouched.
		if (members.Count != 0)
		{
			NodeList children = GetChildren();
			foreach (DeviceVariable item in members)
			{
				children.Add(CreateChild(node, item));
			}
		}
	}

	protected virtual TreeNodeBase CreateChild(DynamicNode node, DeviceVariable variable)
	{
		Guard.ArgumentNotNull(node, ResourceStrings2.GetString(-1955384556), false);
		Guard.ArgumentNotNull(variable, ResourceStrings2.GetString(-1955385991), false);
		return new MemberNode(node, variable);
	}
}
