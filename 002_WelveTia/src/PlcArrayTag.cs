/*
 * Array-valued variable over T0 elements, readable by index and by enumeration, with per-element
 * T1 items that the subclass builds on demand in CreateItem. The backing array always has the
 * type's array length, and device reads and writes copy into that same array instance instead of
 * replacing it. Between OnBeginInit and OnEndInit, stored-value access goes to a pending buffer,
 * which OnEndInit commits as one validated change.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;

abstract class PlcArrayTag<T0, T1> : TypedVariable2<T0[]>, IPlcArrayList<T0, T1>, IPlcObservable<T0[]>, IPlcVariable, INamed, ITyped, IHasStatus, IPlcIndexable2<IPlcVariable>, IPlcIndexable, ISupportInitialize, IPlcElementList, IEnumerable, IEnumerable<T0> where T1 : IPlcObservable<T0>
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private T0[]? pendingValues;

	protected abstract T1 CreateItem(int p0);

	protected PlcArrayTag(VariableBase e, params T0[] @as)
		: base((PlcTag)e, @as)
	{
		// With no initial values, a zero-filled array of the type's length is attached.
		if (@as.Length == 0)
		{
			base.StoreValue(new T0[e.GetArrayLength()]);
		}
	}

	protected PlcArrayTag(VariableBase e, TrimmedName @as, params T0[] by)
		: base((PlcTag)e, @as, by)
	{
		if (by.Length == 0)
		{
			base.StoreValue(new T0[e.GetArrayLength()]);
		}
	}

	[SpecialName]
	public int GetCount()
	{
		return Type.GetArrayLength();
	}

	[SpecialName]
	public sealed override T0[] GetInitialValue()
	{
		return base.GetInitialValue();
	}

	[SpecialName]
	public sealed override void StoreValue(T0[] e)
	{
		ArgumentGuard.ValidateNotNull(e, StringTable.Get(1156718909), false);
		// For a type of length 4, a 3-element array throws ArgumentException.
		if (e.Length != GetCount())
		{
			throw new ArgumentException();
		}
		base.StoreValue(e);
	}

	[IndexerName("Item")]
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	public T0 this[int p0]
	{
		get
		{
			ArgumentGuard.ValidateInRange(p0, StringTable.Get(1156720697), 0, Type.GetArrayLength() - 1);
			return GetInitialValue()[p0];
		}
	}

	object IPlcElementList.this[int p0] => this[p0];

	IPlcVariable IPlcElementList.GetItem(int e)
	{
		return (IPlcVariable)GetItem(e);
	}

	public T1 GetItem(int e)
	{
		ArgumentGuard.ValidateInRange(e, StringTable.Get(1156720697), 0, Type.GetArrayLength() - 1);
		// Each call builds a new item; items are not cached.
		return CreateItem(e);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetInitialValue().GetEnumerator();
	}

	public IEnumerator<T0> GetEnumerator()
	{
		return ((IEnumerable<T0>)GetInitialValue()).GetEnumerator();
	}

	public override string ToString()
	{
		if (Type.Name == Name)
		{
			return string.Format(StringTable.Get(1156720671), Type.GetSource(), Name);
		}
		return string.Format(StringTable.Get(1156720655), Type.ToString(), Name);
	}

	protected override void OnBeginInit()
	{
		base.OnBeginInit();
		// Copies the stored values into pendingValues, allocating the buffer once and reusing it
		// on later calls.
		if (!IsInitializing())
		{
			int num = GetCount();
			if (pendingValues == null)
			{
				pendingValues = new T0[num];
			}
			Array.Copy(base.GetCurrentValue(), pendingValues, num);
		}
	}

	protected override void OnEndInit()
	{
		base.OnEndInit();
		int num = GetCount();
		bool flag = false;
		T0[] array = base.GetCurrentValue();
		for (int i = 0; i < num; i++)
		{
			// Stops at the first differing element; with no difference, nothing is validated or
			// raised.
			if (!object.Equals(array[i], pendingValues[i]))
			{
				flag = true;
				break;
			}
		}
		if (flag)
		{
			// Example: stored [1,2] and pending [1,5]. ValidateValue sees a copy of [1,5], the old
			// copy is [1,2], the stored array becomes [1,5] in place, then
			// RaiseChange([1,2],[1,5]). If validation throws, the stored array is untouched.
			T0[] array2 = new T0[num];
			Array.Copy(pendingValues, array2, num);
			ValidateValue(array2);
			T0[] array3 = new T0[num];
			Array.Copy(array, array3, num);
			Array.Copy(pendingValues, array, num);
			RaiseChange(array3, array);
		}
	}

	protected override T0[] GetCurrentValue()
	{
		if (IsInitializing())
		{
			return pendingValues;
		}
		return base.GetCurrentValue();
	}

	protected override T0[] ReadFromDevice(Welrator.Advanced.PlcDeviceConnection e)
	{
		T0[] array = e.ReadValues<T0>((PlcValue2)Type.Create(), Type.GetArrayLength());
		T0[] array2 = GetInitialValue();
		// Copies only the shorter length, so a shorter device reply leaves the tail elements
		// unchanged.
		Array.Copy(array, array2, Math.Min(array.Length, array2.Length));
		return GetInitialValue();
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection e, T0[] p0)
	{
		e.WriteValues((PlcValue2)Type.Create(), p0);
		T0[] array = GetInitialValue();
		Array.Copy(p0, array, Math.Min(p0.Length, array.Length));
	}
}
