/*
 * Lists the named values of an enum type T. The constructor rejects any type that is not an enum
 * and collects the enum's constant fields once; enumeration then walks that collection through
 * EnumValuesEnumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace PlcAccess
{
	internal sealed class EnumValues<T> : IEnumerable<T>, IEnumerable where T : new()
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly FieldBindingCollection<T> fields;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly string typeName;

		public EnumValues()
		{
			if (!typeof(T).IsEnum)
			{
				throw new ArgumentException(StringResources.GetString(-1445227742) + typeof(T).Name + StringResources.GetString(-1445227715));
			}
			FieldBindingCollection<T> fieldList = new FieldBindingCollection<T>();
			FieldInfo[] typeFields = typeof(T).GetFields();
			foreach (FieldInfo fieldInfo in typeFields)
			{
				// GetFields also returns the public instance field that holds the underlying
				// value, and its type is an integer type, so this test keeps only the named
				// constants, for example Red and Green of an enum Color.
				if (fieldInfo.FieldType.IsEnum)
				{
					fieldList.AddField(fieldInfo);
				}
			}
			fields = fieldList;
			typeName = typeof(T).Name;
		}

		public FieldBindingCollection<T> GetFieldList()
		{
			return fields;
		}

		public string GetTypeName()
		{
			return typeName;
		}

		public IEnumerator<T> GetEnumerator()
		{
			return new EnumValuesEnumerator<T>(this);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
