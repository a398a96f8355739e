/*
 * Holds a PLC string variable and keeps its value within the string type's maximum length: the
 * constructors, StoreValue and device reads all cut longer text to that length.
 * Address-based constructors derive the maximum through ClampLength, create a string type at the
 * address, and then chain to the type-based constructors. Reads take a string from the connection
 * and store it, while writes send the value first and then store a trimmed copy. The value can
 * also be indexed and enumerated as characters.
 */
using System;
using Welrator.Advanced;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Collections;
internal sealed class StringVariable : TypedVariable2<string>, IEnumerable, IEnumerable<char>
{
	public StringVariable(StringValue type)
		: this(type, string.Empty)
	{
	}

	public StringVariable(PlcValue2 address, int length)
		: this(address, string.Empty, length)
	{
	}

	public StringVariable(PlcValue2 address, string value)
		: this(address, value, (value ?? string.Empty).Length)
	{
	}

	public StringVariable(StringValue type, string value)
		: base((PlcTag)(object)type, value)
	{
		if (value != null)
		{
			// The base has already stored the full value, and this replaces it with a prefix of
			// the maximum length. For example, "ABCDEF" with a maximum of 4 keeps "ABCD".
			if (value.Length > Type.GetArrayLength())
			{
				StoreValue(value.Substring(0, Type.GetArrayLength()));
			}
		}
	}

	public StringVariable(PlcValue2 address, string value, int length)
		: this(StringValue.Create33(address, ClampLength(value, length)), value)
	{
	}

	public StringVariable(StringValue type, TrimmedName name)
		: this(type, name, string.Empty)
	{
	}

	public StringVariable(PlcValue2 address, TrimmedName name, int length)
		: this(address, name, string.Empty, length)
	{
	}

	public StringVariable(PlcValue2 address, TrimmedName name, string value)
		: this(address, name, value, (value ?? string.Empty).Length)
	{
	}

	public StringVariable(StringValue type, TrimmedName name, string value)
		: base((PlcTag)(object)type, name, value)
	{
		if (value != null)
		{
			if (value.Length > Type.GetArrayLength())
			{
				StoreValue(value.Substring(0, Type.GetArrayLength()));
			}
		}
	}

	/// <summary>
	/// A null value is stored as empty text here, while the unnamed variant passes null on to the
	/// base.
	/// </summary>
	public StringVariable(PlcValue2 address, TrimmedName name, string value, int length)
		: this(StringValue.Create33(address, ClampLength(value, length)), name, value ?? string.Empty)
	{
	}

	public int GetMaxLength()
	{
		return Type.GetArrayLength();
	}

	[SpecialName]
	public override string GetInitialValue()
	{
		return base.GetInitialValue();
	}

	[SpecialName]
	public override void StoreValue(string value)
	{
		ArgumentGuard.ValidateNotNull(value, StringTable.Get(1156718909), false);
		// Example: with a maximum of 3, "HELLO" is stored as "HEL"; a shorter value is stored
		// unchanged.
		if (value.Length > Type.GetArrayLength())
		{
			value = value.Substring(0, Type.GetArrayLength());
		}
		base.StoreValue(value);
	}

	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	[System.Runtime.CompilerServices.IndexerName("Chars")]
	public char this[int index]
	{
		get
		{
			// The index is checked against the current text length, not the maximum length.
			ArgumentGuard.ValidateInRange(index, StringTable.Get(1156720697), 0, GetInitialValue().Length - 1);
			return GetInitialValue()[index];
		}
	}

	IEnumerator IEnumerable.GetEnumerator()
	{
		// A null value makes enumeration throw.
		return GetInitialValue().GetEnumerator();
	}

	public IEnumerator<char> GetEnumerator()
	{
		return GetInitialValue().GetEnumerator();
	}

	public override string ToString()
	{
		string text = GetInitialValue();
		if (text == null)
		{
			text = StringTable.Get(1156722512);
		}
		else
		{
			text = StringTable.Get(1156726441) + text + StringTable.Get(1156726441);
		}
		// The format depends on whether the variable name equals the type name; null text and
		// quoted text are rendered differently.
		if (Type.Name == base.Name)
		{
			return string.Format(StringTable.Get(1156722501), Type.GetSource(), base.Name, text);
		}
		return string.Format(StringTable.Get(1156722559), Type.ToString(), base.Name, text);
	}

	/// <summary>
	/// Accepts 0 to 254, where 0 means the length is derived: null gives 254, non-empty text gives
	/// its own length, and empty text stays 0 and then becomes 254. For example, ("ABC", 0) gives 3
	/// and ("ABC", 10) gives 10.
	/// </summary>
	internal static int ClampLength(string value, int length)
	{
		ArgumentGuard.ValidateInRange(length, StringTable.Get(1156722560), 0, 254);
		if (length == 0)
		{
			if (value == null)
			{
				length = 254;
			}
			else if (value.Length > 0)
			{
				length = value.Length;
			}
		}
		if (length == 0 || length > 254)
		{
			length = 254;
		}
		return length;
	}

	protected override string ReadFromDevice(PlcDeviceConnection connection)
	{
		// The read goes through StoreValue, so an over-long device string is cut to the
		// maximum before it is returned.
		StoreValue(connection.ReadString((StringValue)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		return new StringVariable(address, base.Name, GetInitialValue(), Type.GetArrayLength());
	}

	protected override void WriteToDevice(PlcDeviceConnection connection, string value)
	{
		// The value is sent as passed, and only the stored copy is then trimmed to the maximum
		// length.
		connection.WriteString((StringValue)Type, value);
		StoreValue(value);
	}
}
