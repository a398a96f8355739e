using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;

/// <summary>
/// 表示一个由类型记录创建并包含子节点的可读写节点。
/// </summary>
internal class CompositeNode : TreeNodeBase
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Address2 dataType;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private object nodeValue;

	/// <summary>
	/// 创建一个可读写操作节点对象。
	/// </summary>
	/// <param name="类型记录">类型记录作为此节点的数据表示如何解释。</param>
	public CompositeNode(Address2 类型记录)
	{
		Guard.bqp(类型记录, ResourceStrings2.GetString(-1955384530), false);
		dataType = 类型记录;
		// Object-typed records take their value from GetSessionInfo; all other types start at the
		// type's default value.
		if (dataType.del() == global::DataType.Object)
		{
			nodeValue = dataType.GetSessionInfo();
		}
		else
		{
			nodeValue = dataType.DefaultValue();
		}
		// Children are built once, in order, during construction; a record with no members gives a
		// node without children.
		if (dataType.deg().Length != 0)
		{
			NodeList children = GetChildren();
			BoundNode[] 成员 = dataType.deg();
			foreach (BoundNode node in 成员)
			{
				// CreateChild is virtual and is called from the constructor, so an override runs
				// before the derived constructor body has set its own fields.
				children.Add(CreateChild(node));
			}
		}
	}

	/// <summary>
	/// 获取当前实例所代表的类型记录对象。
	/// </summary>
	/// <value>
	/// 一个记录实例。
	/// </value>
	[SpecialName]
	public override Address2 DataType()
	{
		return dataType;
	}

	/// <summary>
	/// 获取节点所表示的对象。
	/// </summary>
	/// <value>
	/// 一个 <see cref="object"/> 对象的实例。
	/// </value>
	[SpecialName]
	public override object Value()
	{
		return nodeValue;
	}

	/// <summary>
	/// 设置节点所表示的对象。
	/// </summary>
	/// <param name="e">一个 <see cref="object"/> 对象的实例。</param>
	[SpecialName]
	public override void DataType(object e)
	{
		nodeValue = e;
	}

	/// <summary>
	/// 使用提供参数的类型记录的子节点的内容构造相应的子对象。
	/// </summary>
	/// <param name="记录">类型记录作为某个子节点的数据表示如何解释。</param>
	protected virtual TreeNodeBase CreateChild(BoundNode 记录)
	{
		Guard.bqp(记录, ResourceStrings2.GetString(-1955385991), false);
		return new ModelPropertyBinding(记录);
	}
}
