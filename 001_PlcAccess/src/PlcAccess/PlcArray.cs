/*
 * Base for typed controller arrays: it holds the element values in one cached array whose length
 * always equals the type's length. Device reads and writes copy into that array in place, and
 * elements are exposed by index, by enumeration and as element tags built by the derived
 * CreateElement. Between begin and end of initialization, edits go to pendingValue through
 * GetStoredValue. On end, one change notification is raised if any element differs.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal abstract class PlcArray<T0, TElement> : PlcVariable<T0[]>, IElementList<T0, TElement>, IPlcValue<T0[]>, IPlcValue, IChangeNotifier, IHasPlcType, IDescribable, IKeyedValue<IPlcValue>, IRelocatable, ISupportInitialize, IPlcIndexable, System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<T0> where TElement : IPlcValue<T0>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private T0[] pendingValue;

		protected abstract TElement CreateElement(int index);

		protected PlcArray(PlcArrayType type, params T0[] values) : base(type, values)
		{
			// An empty value list means a default-filled array sized to the type's length, so
			// Value always has GetLength() entries.
			if(values.Length == 0)
			{
				Value = new T0[type.Length];
			}
		}

		protected PlcArray(PlcArrayType type, PlcIdentifier name, params T0[] values) : base(type, name, values)
		{
			if(values.Length == 0)
			{
				Value = new T0[type.Length];
			}
		}

		[System.Runtime.CompilerServices.SpecialName]
		public int GetLength()
		{
			return Type.Length;
		}

		public sealed override T0[] Value
		{
			get => base.Value;
			set
			{
				// Null or a wrong-length array is rejected. For a length-4 type, assigning 3
				// values throws ArgumentException.
				Guard2.EnsureNotNull(value, "value", false);

				if(value.Length != GetLength())
					throw new ArgumentException();

				base.Value = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Item")]
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		public T0 this[int index]
		{
			get
			{
				Guard2.EnsureInRange(index, nameof(index), 0, Type.Length - 1);
				return Value[index];
			}
		}

		object IPlcIndexable.this[int index] => this[index];

		IPlcValue IPlcIndexable.GetElement(int index)
		{
			return (IPlcValue) GetElement(index);
		}

		public TElement GetElement(int index)
		{
			Guard2.EnsureInRange(index, nameof(index), 0, Type.Length - 1);
			return CreateElement(index);
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return Value.GetEnumerator();
		}

		public System.Collections.Generic.IEnumerator<T0> GetEnumerator()
		{
			return ((System.Collections.Generic.IEnumerable<T0>) Value).GetEnumerator();
		}

		public override string ToString()
		{
			if(Type.Name == Name)
			{
				return $"HMI Tag [{{{Type.Identity}}}] '{Name}'";
			}
			else
			{
				return $"Array Type [{{{Type.ToString()}}}] '{Name}'";
			}
		}

		protected override void OnBeginInit()
		{
			base.OnBeginInit();
			// Copies the committed values into pendingValue only when IsInitializing reports false
			// after the base call. This gives the batch a starting copy to edit.
			if(!IsInitializing())
			{
				var length = GetLength();
				if(pendingValue == null)
				{
					pendingValue = new T0[length];
				}

				Array.Copy(base.GetStoredValue(), pendingValue, length);
			}
		}

		protected override void OnEndInit()
		{
			base.OnEndInit();

			var length = GetLength();
			var changed = false;

			var value = base.GetStoredValue();
			for(var index = 0; index < length; ++index)
			{
				// Comparison goes through object.Equals on boxed elements and stops at the first
				// difference.
				if(!Equals(value[index], pendingValue[index]))
				{
					changed = true;
					break;
				}
			}

			if(changed) // Value was changed
			{
				// Current new value
				var newValue = new T0[length];
				Array.Copy(pendingValue, newValue, length);
				// Validation runs before the cache is touched, so a throwing ValidateValue leaves
				// the old values in place.
				ValidateValue(newValue);

				// Current old value
				var oldValue = new T0[length];
				Array.Copy(value, oldValue, length);

				// Update cached value
				Array.Copy(pendingValue, value, length);

				// Raise event
				NotifyValueChanged(oldValue, value);
			}
		}

		protected override T0[] GetStoredValue()
		{
			// While initializing, callers see and edit the pending buffer instead of the committed
			// values.
			return IsInitializing() ? pendingValue : base.GetStoredValue();
		}

		protected override T0[] ReadFromDevice(PlcDeviceConnection connection)
		{
			var values = connection.ReadValues<T0>((PlcTarget) Type.Address, Type.Length);
			var self = Value;
			Array.Copy(values, self, Math.Min(values.Length, self.Length));
			return Value;
		}

		protected override void WriteToDevice(PlcDeviceConnection connection, T0[] value)
		{
			connection.WriteValues((PlcTarget) Type.Address, value);
			var self = Value;
			Array.Copy(value, self, Math.Min(value.Length, self.Length));
		}
	}
}
