/*
 * Holds one controller data item: its location, data type, optional display text, enabled and
 * cached flags, and a value kept in memory. Reads, access checks and writes against a
 * DynamicRecord go to abstract members that subclasses supply, after a null check on the record.
 * Write reads the current raw value first, and it writes and notifies only when the new value
 * differs. Change handlers live in one delegate field that is updated without locks. Every child
 * lookup, by index or by address, ends in Wrap, which turns an address into a new item.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;

abstract class DataItemBase : IPlcNode, IPlcIndexable2<IPlcNode>, IPlcIndexable
{
	private bool isEnabled;
	private bool isCached;
	private TrimmedName location;
	private object? value;
	private readonly PlcTag dataType;
	private string? displayText;
	/// <summary>
	/// Multicast list of change subscribers; the add and remove methods replace it atomically and
	/// OnValueChanged invokes it.
	/// </summary>
	private ErrorEventHandler? changeHandlers;

	public abstract IPlcNode WithLocation(PlcValue2 p0);

	protected abstract object ReadRaw(DynamicRecord p0);

	protected abstract bool CheckAccess(DynamicRecord p0);

	protected abstract DataItemBase Wrap(PlcAddress2 p0);

	protected abstract void WriteRaw(DynamicRecord p0, object? p1);

	protected DataItemBase(TrimmedName name, PlcTag type, string? text = null)
	{
		ArgumentGuard.ValidateNotNull(name, StringTable.Get(1156718983), false);
		ArgumentGuard.ValidateNotNull(type, StringTable.Get(1156722021), false);
		location = name;
		dataType = type;
		displayText = text;
		// New items start enabled and cached; the display text may stay null.
		isEnabled = true;
		isCached = true;
	}

	public void AddChangeHandler(ErrorEventHandler? handler)
	{
		// Lock-free update: combine with a snapshot and publish only if no other thread replaced
		// the field in the meantime, otherwise retry with the newer value. Adding null leaves the
		// list unchanged.
		ErrorEventHandler? current = changeHandlers;
		ErrorEventHandler? previous;
		do
		{
			previous = current;
			ErrorEventHandler combined = (ErrorEventHandler)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref changeHandlers, combined, previous);
		}
		while (!ReferenceEquals(current, previous));
	}

	public void RemoveChangeHandler(ErrorEventHandler? handler)
	{
		ErrorEventHandler? current = changeHandlers;
		ErrorEventHandler? previous;
		do
		{
			previous = current;
			ErrorEventHandler remaining = (ErrorEventHandler)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref changeHandlers, remaining, previous);
		}
		while (!ReferenceEquals(current, previous));
	}

	public virtual bool IsEnabled()
	{
		return isEnabled;
	}

	public virtual void SetEnabled(bool enabled)
	{
		isEnabled = enabled;
	}

	public virtual bool IsCached()
	{
		return isCached;
	}

	public virtual void SetCached(bool cached)
	{
		isCached = cached;
	}

	[SpecialName]
	public TrimmedName GetLocation()
	{
		return location;
	}

	[SpecialName]
	public string? GetDisplayText()
	{
		return displayText;
	}

	/// <summary>
	/// Returns the value held in memory; unlike Read, it never touches a record.
	/// </summary>
	public virtual object? Value()
	{
		return value;
	}

	public virtual void SetValue(object? newValue)
	{
		value = newValue;
	}

	[SpecialName]
	public PlcTag GetDataType()
	{
		return dataType;
	}

	public object? Read(DynamicRecord record)
	{
		ArgumentGuard.ValidateNotNull(record, StringTable.Get(1156721951), false);
		return ReadRaw(record);
	}

	public bool CanAccess(DynamicRecord record)
	{
		ArgumentGuard.ValidateNotNull(record, StringTable.Get(1156721951), false);
		return CheckAccess(record);
	}

	IPlcNode IPlcIndexable2<IPlcNode>.GetChild(int index)
	{
		// Lookups with one or two indices pad the missing ones with 0, so GetChild(3) becomes
		// GetChild(3, 0, 0), which offsets an address created from the data type.
		return ((IPlcIndexable2<IPlcNode>)this).GetChild(index, 0);
	}

	IPlcIndexable IPlcIndexable.GetChild(int index)
	{
		return ((IPlcIndexable2<IPlcNode>)this).GetChild(index);
	}

	IPlcNode IPlcIndexable2<IPlcNode>.GetChild(int index, int subIndex)
	{
		return ((IPlcIndexable2<IPlcNode>)this).GetChild(index, subIndex, 0);
	}

	IPlcIndexable IPlcIndexable.GetChild(int index, int subIndex)
	{
		return ((IPlcIndexable2<IPlcNode>)this).GetChild(index, subIndex);
	}

	IPlcNode IPlcIndexable2<IPlcNode>.GetChild(int index, int subIndex, int bitIndex)
	{
		return Wrap(dataType.Create().Offset(index, subIndex, bitIndex));
	}

	IPlcIndexable IPlcIndexable.GetChild(int index, int subIndex, int bitIndex)
	{
		return ((IPlcIndexable2<IPlcNode>)this).GetChild(index, subIndex, bitIndex);
	}

	IPlcNode IPlcIndexable2<IPlcNode>.GetChild(PlcAddress2 address)
	{
		ArgumentGuard.ValidateNotNull(address, StringTable.Get(1156720086), false);
		// An address whose data type differs from this item's is rejected with ArgumentException
		// before wrapping.
		if (dataType.Create().GetDataType() != address.GetDataType())
		{
			throw new ArgumentException(StringTable.Get(1156724597));
		}
		return Wrap(address);
	}

	IPlcIndexable IPlcIndexable.GetChild(PlcAddress2 address)
	{
		return ((IPlcIndexable2<IPlcNode>)this).GetChild(address);
	}

	public void Write(DynamicRecord record, object? newValue)
	{
		ArgumentGuard.ValidateNotNull(record, StringTable.Get(1156721951), false);
		// Reading first lets equal values stop early: writing 5 over 5 calls no WriteRaw and
		// raises no events. On a change, the item's own handlers run before the record's
		// RaiseMemberChanged.
		object obj = ReadRaw(record);
		if (!object.Equals(obj, newValue))
		{
			WriteRaw(record, newValue);
			OnValueChanged(new ObjectPair(obj, newValue));
			record.RaiseMemberChanged(this, obj, newValue);
		}
	}

	protected virtual void OnValueChanged(ObjectPair e)
	{
		// The null-conditional reads the field once, so a handler removed concurrently cannot turn
		// the call into a null dereference.
		this.changeHandlers?.Invoke(this, e);
	}
}
