/*
 * Holds a variable whose value type is chosen from its address. A name address is looked up in a
 * node collection, while a raw address maps its width to a boolean, byte, 16-bit or 32-bit tag.
 * The value is stored untyped and converted on request by GetValueOr, and views at other addresses
 * copy the name and the current value.
 */
using System;
using System.Globalization;
using Welrator.Advanced;
internal sealed class TypedVariable : TypedVariable2<object>
{
	public TypedVariable(PlcValue2 address)
		: this(ResolveType(address))
	{
	}

	public TypedVariable(PlcValue2 address, object value)
		: this(ResolveType(address), value)
	{
	}

	public TypedVariable(PlcValue2 address, TrimmedName name)
		: this(ResolveType(address), name, null)
	{
	}

	public TypedVariable(PlcValue2 address, TrimmedName name, object value)
		: this(ResolveType(address), name, value)
	{
	}

	public TypedVariable(PlcTag tag)
		: base(tag)
	{
	}

	public TypedVariable(PlcTag tag, object value)
		: base(tag, value)
	{
	}

	public TypedVariable(PlcTag tag, TrimmedName name)
		: base(tag, name, null)
	{
	}

	public TypedVariable(PlcTag tag, TrimmedName name, object value)
		: base(tag, name, value)
	{
	}

	internal static PlcTag ResolveType(PlcValue2 address)
	{
		return ResolveType(address, NodeCollection.Empty);
	}

	internal static PlcTag ResolveType(PlcValue2 address, NodeCollection nodes)
	{
		ArgumentGuard.ValidateNotNull(address, StringTable.Get(1156722583), false);
		ArgumentGuard.ValidateNotNull(nodes, StringTable.Get(1156720238), false);
		PlcTag tag = null;
		TrimmedName name = address as TrimmedName;
		if (name != null)
		{
			// If the name is not in the collection, tag stays null and the exception below is
			// thrown.
			nodes.TryGetNode(name, out tag);
		}
		else if (address is PlcAddress2 plcAddress)
		{
			switch (plcAddress.GetDataType())
			{
			// The default raw type value selects the single-bit boolean tag.
			case default(PlcRawType):
				tag = BooleanValue.Create28(plcAddress);
				break;
			case PlcRawType.Byte:
				tag = ByteValueType.GetInstance(plcAddress);
				break;
			case PlcRawType.Word:
				tag = Int16DataType.Create43(plcAddress);
				break;
			case PlcRawType.DWord:
				tag = IntVariable.Create5(plcAddress);
				break;
			}
		}
		// Unknown names, other raw types and other address kinds all leave tag null and end in an
		// ArgumentException.
		if (tag == null)
		{
			throw new ArgumentException(StringTable.Get(1156711050));
		}
		return tag;
	}

	/// <summary>
	/// Tries an exact type match first, then Enum.ToObject for enum targets, then IConvertible with
	/// the invariant culture. A null or non-convertible value returns false with default(T).
	/// Failures inside ToObject or ToType throw rather than return false. Example: a boxed short 5
	/// requested as int goes through ToType and yields 5.
	/// </summary>
	private static bool TryConvert<T>(object value, out T result)
	{
		bool converted = false;
		result = default(T);
		if (value != null)
		{
			if (value is T)
			{
				T val = (T)value;
				result = val;
				converted = true;
			}
			else
			{
				Type typeFromHandle = typeof(T);
				if (typeFromHandle.IsEnum)
				{
					result = (T)Enum.ToObject(typeFromHandle, value);
					converted = true;
				}
				else if (value is IConvertible convertible)
				{
					result = (T)convertible.ToType(typeFromHandle, CultureInfo.InvariantCulture);
					converted = true;
				}
			}
		}
		return converted;
	}

	/// <summary>
	/// Returns the fallback when the stored value is null or has no conversion path.
	/// </summary>
	public T GetValueOr<T>(T fallback)
	{
		if (TryConvert(GetInitialValue(), out T value))
		{
			return value;
		}
		return fallback;
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		return new TypedVariable(address, base.Name, GetInitialValue());
	}
}
