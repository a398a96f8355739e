/*
 * Array tag whose elements are DynamicRecord objects; every factory funnels into PlcTag.Create
 * with PlcDataType.Object and typeof(DynamicRecord) and casts the result to ObjectArray. The
 * numbered overloads only adapt arguments: array node lists are passed on as enumerables, and
 * Create supplies an empty node list.
 */
using System;
using System.Collections.Generic;

internal sealed class ObjectArray : PlcTag
{
	internal ObjectArray(TagDescriptor descriptor)
		: base(descriptor)
	{
	}

	public override object CreateInstance()
	{
		// A DynamicRecord element type gets a new empty record directly; any other type falls back
		// to the base creation.
		if (GetClrType() == typeof(DynamicRecord))
		{
			return new DynamicRecord();
		}
		return base.CreateInstance();
	}

	public static ObjectArray Create17(ArrayLayout layout, IEnumerable<IPlcNode> nodes)
	{
		return (ObjectArray)PlcTag.Create(PlcDataType.Object, typeof(DynamicRecord), layout, nodes);
	}

	public static ObjectArray Create16(ArrayLayout layout, IPlcNode[] nodes)
	{
		return Create17(layout, nodes);
	}

	public static ObjectArray Create(PlcValue2 source, ArrayLayout layout)
	{
		return Create14(source, layout, Array.Empty<IPlcNode>());
	}

	public static ObjectArray Create15(PlcValue2 source, ArrayLayout layout, IEnumerable<IPlcNode> nodes)
	{
		return (ObjectArray)PlcTag.Create(PlcDataType.Object, typeof(DynamicRecord), source, layout, nodes);
	}

	public static ObjectArray Create14(PlcValue2 source, ArrayLayout layout, IPlcNode[] nodes)
	{
		return Create15(source, layout, nodes);
	}

	public static ObjectArray Create13(PlcValue2 source, TrimmedName name, ArrayLayout layout, IEnumerable<IPlcNode> nodes)
	{
		return (ObjectArray)PlcTag.Create(PlcDataType.Object, typeof(DynamicRecord), source, name, layout, nodes);
	}

	public static ObjectArray Create12(PlcValue2 source, TrimmedName name, ArrayLayout layout, IPlcNode[] nodes)
	{
		return Create13(source, name, layout, nodes);
	}

	public override ITyped GetTypeInfo()
	{
		// Type info is a DynamicRecord built around this tag.
		return new DynamicRecord(this);
	}
}
