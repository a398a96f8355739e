using Welrator.Advanced;
using System;
using System.Globalization;

#region Using Directives
#endregion

#region Code

/// <summary>
/// The class <c>ObjectVariable</c> represents a pointer to a memory area in S7 program.
/// </summary>
internal sealed class ObjectVariable : PlcTypedValue<Object?>
{
	#region Construction

	/// <summary>
	/// Constructs a new instance of the class <c>ObjectVariable</c> with a connection access.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	public ObjectVariable(Address source)
		: this(ResolveDevice(source))
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ObjectVariable</c> with a connection access and an initial value.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	/// <param name="value">
	/// The initial value.
	/// </param>
	public ObjectVariable(Address source, Object? value)
		: this(ResolveDevice(source), value)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ObjectVariable</c> with an address.
	/// </summary>
	/// <param name="ioaddress">
	/// The address of the buffer.
	/// </param>
	public ObjectVariable(Address source, CacheKey ioaddress)
		: this(ResolveDevice(source), ioaddress, null)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ObjectVariable</c> with a connection access, address, and initial value.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	/// <param name="ioaddress">
	/// The address of the buffer.
	/// </param>
	/// <param name="value">
	/// The initial value.
	/// </param>
	public ObjectVariable(Address source, CacheKey ioaddress, Object? value)
		: this(ResolveDevice(source), ioaddress, value)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ObjectVariable</c> with another instance which acts as a source.
	/// </summary>
	/// <param name="source">
	/// A source instance to initialize this instance from.
	/// </param>
	public ObjectVariable(Address2 source)
		: base(source)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ObjectVariable</c> with another instance which acts as a source, and
	/// an initial value.
	/// </summary>
	/// <param name="source">
	/// A source instance to initialize this instance from.
	/// </param>
	/// <param name="value">
	/// The value which this instance is initially set to.
	/// </param>
	public ObjectVariable(Address2 source, Object? value)
		: base(source, value)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ObjectVariable</c> with another instance which acts as a source, and
	/// an address of an memory area.
	/// </summary>
	/// <param name="source">
	/// A source instance to initialize this instance from.
	/// </param>
	/// <param name="ioaddress">
	/// The address of the buffer.
	/// </param>
	public ObjectVariable(Address2 source, CacheKey ioaddress)
		: base(source, ioaddress, null)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ObjectVariable</c> with another instance which acts as a source, and
	/// an initial value.
	/// </summary>
	/// <param name="source">
	/// A source instance to initialize this instance from.
	/// </param>
	/// <param name="ioaddress">
	/// The address of the buffer.
	/// </param>
	/// <param name="value">
	/// The value which this instance is initially set to.
	/// </param>
	public ObjectVariable(Address2 source, CacheKey ioaddress, Object? value)
		: base(source, ioaddress, value)
	{
	}

	#endregion

	#region Factory

	/// <summary>
	/// Resolves with an empty conversion table, so a CacheKey source finds no entry and ends in the
	/// ArgumentException below.
	/// </summary>
	internal static Address2 ResolveDevice(Address source)
	{
		return ResolveDevice(source, NamedItemCollection.Empty);
	}
	internal static Address2 ResolveDevice(Address source, NamedItemCollection convertOption)
	{
		// Both arguments are checked before any lookup, so a null source fails here and not inside
		// the type tests.
		Guard.NotNull(source, ResourceStrings2.GetString(-1955383936), false);
		Guard.NotNull(convertOption, ResourceStrings2.GetString(-1955382770), false);
		Address2? result = null;
		// A CacheKey is looked up by name in the conversion options; a missing entry leaves result
		// null.
		if (source is CacheKey variable)
		{
			convertOption.TryGetItem(variable, out result);
		}
		else if (source is AccessContext access)
		{
			// Only the default raw type, Byte, Word and DWord are mapped; any other raw type falls
			// through to the exception.
			Welrator.Advanced.PlcRawType type = access.GetRawType();
			// The default raw type maps to DefaultDataType rather than being rejected as unset.
			if (type == default(Welrator.Advanced.PlcRawType))
			{
				result = DefaultDataType.Create(access);
			}
			else if (type == Welrator.Advanced.PlcRawType.Byte)
			{
				result = ByteDataType.Create(access);
			}
			else if (type == Welrator.Advanced.PlcRawType.Word)
			{
				result = ShortValue.Create(access);
			}
			else if (type == Welrator.Advanced.PlcRawType.DWord)
			{
				result = DWordDataType.Create(access);
			}
		}
		// A single failure point covers an unknown source kind, an unmapped raw type and a failed
		// name lookup.
		if (result == null)
		{
			throw new ArgumentException(ResourceStrings2.GetString(-1955389778));
		}
		return result;
	}

	/// <summary>
	/// Returns false for null or for a value that implements no conversion; result is then
	/// default(T).
	/// </summary>
	private static bool TryConvert<T>(Object? value, out T result)
	{
		Boolean returnCode = false;
		result = default(T)!;

		if (value != null)
		{
			if (value is T variable)
			{
				result = variable;
				returnCode = true;
			}
			else
			{
				Type type = typeof(T);
				// Enums go through Enum.ToObject because IConvertible.ToType does not convert a
				// number to an enum type.
				if (type.IsEnum)
				{
					// Enum.ToObject throws for a value that is not an integral type or enum, so
					// this path can throw instead of returning false.
					result = (T)Enum.ToObject(type, value);
					returnCode = true;
				}
				else
				{
					IConvertible? convertible = value as IConvertible;
					if (convertible != null)
					{
						// The invariant culture keeps conversions from strings or numbers the same
						// whatever the thread culture is; an incompatible value throws rather than
						// returning false.
						result = (T)convertible.ToType(type, CultureInfo.InvariantCulture);
						returnCode = true;
					}
				}
			}
		}
		return returnCode;
	}

	#endregion

	/// <summary>
	/// Gets the value.
	/// </summary>
	/// <typeparam name="T">
	/// The type of the value to return.
	/// </typeparam>
	/// <param name="default">
	/// The default is the value to return if the current value is null.
	/// </param>
	/// <returns>
	/// Either the current value if it is set to a valid object of the type given or otherwise the default is
	/// returned.
	/// </returns>
	public T GetOrDefault<T>(T @default)
	{
		T value;

		// Null or an unconvertible value returns @default, but a conversion that throws is not
		// caught here.
		if (TryConvert<T>(CurrentValue(), out value))
		{
			return value;
		}
		return @default;
	}

	protected override NativeValueBase CreateChild(AccessContext access)
	{
		// The child takes this variable's name and current value, so it starts as a copy at the
		// new access.
		return new ObjectVariable((Address)access, Name, CurrentValue());
	}
}

#endregion
