/*
 * Reads and writes one tag's value on a DynamicRecord using reflection. The tag's location name is
 * looked up first as a property and then as a field on the record's runtime type. When neither
 * exists, the value is kept in a per-record dictionary guarded by a lock. The wrapped node
 * supplies the base's location, data type and display text, and it also yields the nodes for other
 * locations and child addresses.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Welrator.Advanced;
internal sealed class TagAccessor : DataItemBase
{
	private FieldInfo field;

	/// <summary>
	/// These flags make the member lookup run once, so a member that was not found (null) is not
	/// searched for again.
	/// </summary>
	private bool fieldResolved;

	/// <summary>
	/// This is the fallback store for records that have no matching member. It is keyed by record
	/// instance and is only touched under syncRoot.
	/// </summary>
	private Dictionary<DynamicRecord, object> values;

	private IPlcNode node;

	private PropertyInfo property;

	private bool propertyResolved;

	private object syncRoot;

	public TagAccessor(IPlcNode node)
		: base(GetNodeLocation(node), GetNodeDataType(node), GetNodeDisplayText(node))
	{
		ArgumentGuard.ValidateNotNull(node, StringTable.Get(1156724440), false);
		this.node = node;
		values = new Dictionary<DynamicRecord, object>();
		syncRoot = new object();
	}

	public IPlcNode GetOwner()
	{
		return node;
	}

	/// <summary>
	/// A directly addressable type keeps this accessor unchanged; any other type gets a new
	/// accessor over the node moved to the location.
	/// </summary>
	public override IPlcNode WithLocation(PlcValue2 location)
	{
		ArgumentGuard.ValidateNotNull(location, StringTable.Get(1156722583), false);
		if (GetDataType().IsDirectlyAddressable())
		{
			return this;
		}
		return new TagAccessor(node.WithLocation(location));
	}

	public override string ToString()
	{
		return node.ToString();
	}

	protected override object ReadRaw(DynamicRecord record)
	{
		ResolveMember(record);
		if (property != null)
		{
			return property.GetValue(record, null);
		}
		if (field != null)
		{
			return field.GetValue(record);
		}
		// When there is no member and nothing is stored for the record, the result is null.
		lock (syncRoot)
		{
			if (values.ContainsKey(record))
			{
				return values[record];
			}
		}
		return null;
	}

	protected override bool CheckAccess(DynamicRecord record)
	{
		lock (syncRoot)
		{
			// Access holds when the record lists this accessor among its members, or when a
			// fallback value was already stored for the record.
			return record.Members.Contains(this) || values.ContainsKey(record);
		}
	}

	protected override DataItemBase Wrap(PlcAddress2 address)
	{
		return new TagAccessor(((IPlcIndexable2<IPlcNode>)node).GetChild(address));
	}

	protected override void WriteRaw(DynamicRecord record, object value)
	{
		ResolveMember(record);
		if (property != null)
		{
			property.SetValue(record, value, null);
			// Only property writes raise change notification; field writes and fallback writes do
			// not.
			record.RaisePropertyChanged(property.Name);
		}
		else if (field != null)
		{
			field.SetValue(record, value);
		}
		else
		{
			lock (syncRoot)
			{
				values[record] = value;
			}
		}
	}

	private static TrimmedName GetNodeLocation(IPlcNode node)
	{
		ArgumentGuard.ValidateNotNull(node, StringTable.Get(1156724440), false);
		return node.GetLocation();
	}

	private static PlcTag GetNodeDataType(IPlcNode node)
	{
		ArgumentGuard.ValidateNotNull(node, StringTable.Get(1156724440), false);
		return node.GetDataType();
	}

	private static string GetNodeDisplayText(IPlcNode node)
	{
		ArgumentGuard.ValidateNotNull(node, StringTable.Get(1156724440), false);
		return node.GetDisplayText();
	}

	/// <summary>
	/// The lookup uses the type of the first record seen and caches the result, so later records
	/// reuse that member whatever their type. The DynamicRecord type itself is never searched,
	/// which leaves both members null and routes values to the dictionary.
	/// </summary>
	private void ResolveMember(DynamicRecord record)
	{
		Type type = record.GetType();
		if (!propertyResolved)
		{
			BindingFlags bindingAttr = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.SetProperty;
			if (type != typeof(DynamicRecord))
			{
				property = type.GetProperty(GetLocation().GetValue(), bindingAttr);
			}
			propertyResolved = true;
		}
		// The field is searched only when no property was found.
		if (fieldResolved || !(property == null))
		{
			return;
		}
		BindingFlags bindingAttr2 = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.SetField;
		if (type != typeof(DynamicRecord))
		{
			field = type.GetField(GetLocation().GetValue(), bindingAttr2);
		}
		fieldResolved = true;
	}
}
