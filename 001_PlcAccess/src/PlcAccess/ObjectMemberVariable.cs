/*
 * Wraps another member so that its value lives on a DynamicPlcObject. Reads and writes first look
 * for a property, then a field, named after the tag on the object's runtime type, and otherwise
 * fall back to a per-object dictionary. Name, type and description are taken from the wrapped
 * member at construction. Relocation and element creation wrap the relocated member or element in
 * a new instance. The reflection lookups run once, on first access, and are reused for every later
 * object.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using WelveTia.Advanced;

namespace PlcAccess
{
	internal sealed class ObjectMemberVariable : PlcVariableBase
	{
		private FieldInfo field;

		private bool fieldResolved;

		/// <summary>
		/// Holds per-object values when no property or field matches; every access is guarded by
		/// syncRoot.
		/// </summary>
		private Dictionary<DynamicPlcObject, object> values;

		private IPlcMember reference;

		private PropertyInfo property;

		private bool propertyResolved;

		private object syncRoot;

		/// <summary>
		/// Base constructor arguments are evaluated before the body runs, so each static Resolve
		/// helper repeats the null guard to fail before reference is dereferenced.
		/// </summary>
		public ObjectMemberVariable(IPlcMember reference) : base(ObjectMemberVariable.ResolveName(reference), ResolveType(reference), ResolveDescription(reference))
		{
			Guard2.EnsureNotNull(reference, StringResources.GetString(-1445222812), false);
			this.reference = reference;
			this.values = new Dictionary<DynamicPlcObject, object>();
			this.syncRoot = new object();
		}

		public IPlcMember GetSource()
		{
			return this.reference;
		}

		public override IPlcMember CreateElement(PlcTarget address)
		{
			Guard2.EnsureNotNull(address, StringResources.GetString(-1445216937), false);
			// An absolute type means the variable is returned itself rather than wrapped around a
			// new element.
			if (GetValueType().IsAbsolute)
			{
				return this;
			}
			return new ObjectMemberVariable(this.reference.CreateElement(address));
		}

		public override string ToString()
		{
			return this.reference.ToString();
		}

		protected override object ReadValueCore(DynamicPlcObject obj)
		{
			this.ResolveMembers(obj);
			if (this.property != null)
			{
				return this.property.GetValue(obj, null);
			}
			if (this.field != null)
			{
				return this.field.GetValue(obj);
			}
			// Only the dictionary fallback is locked. Null is returned when nothing was ever
			// written for this object.
			object obj2 = this.syncRoot;
			lock (obj2)
			{
				if (this.values.ContainsKey(obj))
				{
					return this.values[obj];
				}
			}
			return null;
		}

		protected override bool CheckAccess(DynamicPlcObject obj)
		{
			object obj2 = this.syncRoot;
			bool result;
			lock (obj2)
			{
				// Access is allowed when the object lists this variable among its members or a
				// value is already stored for the object.
				result = (obj.Members.Contains(this) || this.values.ContainsKey(obj));
			}
			return result;
		}

		protected override PlcVariableBase RelocateCore(PlcAddress address)
		{
			return new ObjectMemberVariable(((IRelocatable<IPlcMember>)this.reference).Relocate(address));
		}

		protected override void WriteValueCore(DynamicPlcObject obj, object value)
		{
			this.ResolveMembers(obj);
			if (this.property != null)
			{
				this.property.SetValue(obj, value, null);
				// Only the property path raises a change notification; field and dictionary writes
				// do not.
				obj.NotifyPropertyChanged(this.property.Name);
				return;
			}
			if (this.field != null)
			{
				this.field.SetValue(obj, value);
				return;
			}
			object obj2 = this.syncRoot;
			lock (obj2)
			{
				this.values[obj] = value;
			}
		}

		private static PlcIdentifier ResolveName(IPlcMember reference)
		{
			Guard2.EnsureNotNull(reference, StringResources.GetString(-1445222812), false);
			return reference.GetTagName();
		}

		private static PlcType ResolveType(IPlcMember reference)
		{
			Guard2.EnsureNotNull(reference, StringResources.GetString(-1445222812), false);
			return reference.GetValueType();
		}

		private static string ResolveDescription(IPlcMember reference)
		{
			Guard2.EnsureNotNull(reference, StringResources.GetString(-1445222812), false);
			return reference.GetDescription();
		}

		private void ResolveMembers(DynamicPlcObject obj)
		{
			Type type = obj.GetType();
			if (!this.propertyResolved)
			{
				BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetProperty | BindingFlags.SetProperty;
				// A plain DynamicPlcObject is never searched. Because the resolved flags are set
				// anyway, the runtime type of the first object seen fixes the binding for all
				// later objects.
				if (type != typeof(DynamicPlcObject))
				{
					this.property = type.GetProperty(GetTagName().GetText(), bindingFlags);
				}
				this.propertyResolved = true;
			}
			// Fields are searched only when no property was found.
			if (!this.fieldResolved && this.property == null)
			{
				BindingFlags bindingFlags2 = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.GetField | BindingFlags.SetField;
				if (type != typeof(DynamicPlcObject))
				{
					this.field = type.GetField(GetTagName().GetText(), bindingFlags2);
				}
				this.fieldResolved = true;
			}
		}
    }
}
