/*
 * Wraps enum type T: the constructor throws ArgumentException for any non-enum T and gathers its
 * enum-typed public fields into an EnumFieldList once, and enumeration is delegated to
 * CollectionEnumerator over this instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

internal sealed class EnumValues<T> : IEnumerable<T> where T : new()
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly EnumFieldList<T> enumFields;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string enumName;

	public EnumValues()
	{
		if (!typeof(T).IsEnum)
			throw new ArgumentException(ResourceStrings2.GetString(-1955390151) + typeof(T).Name + ResourceStrings2.GetString(-1955390168));

		EnumFieldList<T> list = new EnumFieldList<T>();
		foreach (FieldInfo field in typeof(T).GetFields())
		{
			// GetFields also returns the public instance value__ field, typed as the underlying
			// integer, so this test keeps only the enum members.
			if (field.FieldType.IsEnum)
			{
				list.bqd(field);
			}
		}
		enumFields = list;
		enumName = typeof(T).Name;
	}

	public EnumFieldList<T> GetEnumFields()
	{
		return enumFields;
	}

	public string GetEnumName()
	{
		return enumName;
	}

	public IEnumerator<T> GetEnumerator()
	{
		return new CollectionEnumerator<T>(this);
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		return GetEnumerator();
	}
}
