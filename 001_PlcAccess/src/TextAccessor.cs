using System;

internal sealed class TextAccessor : PlcVariable<string>, System.Collections.IEnumerable, System.Collections.Generic.IEnumerable<char>
{
	public TextAccessor(StringTag2 tag)
		: this(tag, string.Empty)
	{
	}

	public TextAccessor(Address address, int length)
		: this(address, string.Empty, length)
	{
	}

	/// <summary>
	/// The length comes from the value itself, so a null or empty value passes 0 on, which
	/// ResolveLength turns into 254.
	/// </summary>
	public TextAccessor(Address address, string value)
		: this(address, value, (value ?? string.Empty).Length)
	{
	}

	public TextAccessor(StringTag2 tag, string value)
		: base((TagDescriptor)tag, value)
	{
		// Values longer than the tag's length are cut to fit: "ABCDEF" on a tag of length 4 is
		// stored as "ABCD".
		if (value != null && value.Length > Type.GetLength())
		{
			Value = value.Substring(0, Type.GetLength());
		}
	}

	public TextAccessor(Address address, string value, int length)
		: this(StringTag2.Create(address, ResolveLength(value, length)), value)
	{
	}

	public TextAccessor(StringTag2 tag, TagName name)
		: this(tag, name, string.Empty)
	{
	}

	public TextAccessor(Address address, TagName name, int length)
		: this(address, name, string.Empty, length)
	{
	}

	public TextAccessor(Address address, TagName name, string value)
		: this(address, name, value, (value ?? string.Empty).Length)
	{
	}

	public TextAccessor(StringTag2 tag, TagName name, string value)
		: base((TagDescriptor)tag, name, value)
	{
		if (value != null && value.Length > Type.GetLength())
		{
			Value = value.Substring(0, Type.GetLength());
		}
	}

	/// <summary>
	/// A null value is replaced by an empty string before it reaches the tag constructor.
	/// </summary>
	public TextAccessor(Address address, TagName name, string value, int length)
		: this(StringTag2.Create(address, ResolveLength(value, length)), name, value ?? string.Empty)
	{
	}

	public int MaxLength()
	{
		return Type.GetLength();
	}

	public override string Value
	{
		get
		{
			return base.Value;
		}
		set
		{
			// The value goes through ArgumentGuard.NotNull before truncation, so a stored value is
			// never longer than Type.GetLength().
			ArgumentGuard.NotNull((object)value, StringResolver.GetString(1496445213), false);
			if (value.Length > Type.GetLength())
			{
				value = value.Substring(0, Type.GetLength());
			}
			base.Value = value;
		}
	}

	[System.Runtime.CompilerServices.IndexerName("Chars")]
	[System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
	public char this[int index]
	{
		get
		{
			// The index is checked twice: first against the tag's capacity, then against the
			// current text, which can be shorter than the capacity.
			ArgumentGuard.InRange<int>((System.IComparable<int>)index, StringResolver.GetString(1496447991), 0, Type.GetLength());
			if (index >= Value.Length)
			{
				throw new ArgumentOutOfRangeException("index");
			}
			return Value[index];
		}
	}

	System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
	{
		return Value.GetEnumerator();
	}

	public System.Collections.Generic.IEnumerator<char> GetEnumerator()
	{
		return ((System.Collections.Generic.IEnumerable<char>)Value).GetEnumerator();
	}

	public override string ToString()
	{
		string text = Value;
		string value;
		// A null value is shown as a fixed placeholder; otherwise the text is wrapped in the same
		// delimiter on both sides.
		if (text == null)
		{
			value = StringResolver.GetString(1496446654);
		}
		else
		{
			string text2 = StringResolver.GetString(1496443356);
			value = text2 + text + text2;
		}
		string text3 = value;
		// The format depends on whether the variable's name equals its type's name; only the
		// matching case uses the type's display string.
		if (Type.Name == Name)
		{
			return string.Format(StringResolver.GetString(1496447587), (object)Type.ToDisplayString(), (object)Name, (object)text3);
		}
		return string.Format(StringResolver.GetString(1496447625), (object)Type.ToString(), (object)Name, (object)text3);
	}

	internal static int ResolveLength(string value, int length)
	{
		// Length must lie in 0..254, and 0 means "derive it": from a non-empty value's length,
		// otherwise 254. For example, ("abc", 0) gives 3, (null, 0) and ("", 0) give 254, and
		// ("abc", 10) gives 10.
		ArgumentGuard.InRange<int>((System.IComparable<int>)length, StringResolver.GetString(1496441336), 0, 254);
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

	protected override string ReadValue(WelveTia.Advanced.PlcDeviceConnection connection)
	{
		// Assigning through Value applies the setter's truncation, and the stored string is what
		// is returned.
		Value = connection.ReadString((StringTag2)(object)Type);
		return Value;
	}

	protected override IPlcVariable CreateCopy(Connection connection)
	{
		// The copy keeps the name, current value and capacity, but its address is the given
		// connection cast to Address.
		return new TextAccessor((Address)connection, Name, Value, Type.GetLength());
	}

	protected override void WriteValue(WelveTia.Advanced.PlcDeviceConnection connection, string value)
	{
		connection.WriteString((StringTag2)(object)Type, value);
		// The cached value changes only after WriteString returns.
		Value = value;
	}
}
