using System;
using System.Text;

#region Using Directives
using Welrator.Advanced;
#endregion

#region Code

/// <summary>
/// The class <c>CharVariable</c> represents a pointer to either a character of I/Os or a character
/// of memory area in S7 program.
/// </summary>
internal sealed class CharVariable : PlcTypedValue<Char>
{
	#region Construction

	/// <summary>
	/// Constructs a new instance of the class <c>CharVariable</c> with a connection access.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	public CharVariable(Address source)
		: this(source, '\0')
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>CharVariable</c> with a connection access.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	public CharVariable(CharBinding source)
		: this(source, '\0')
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>CharVariable</c> with a connection access and an initial value.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	/// <param name="value">
	/// The initial value.
	/// </param>
	public CharVariable(Address source, Char value)
		: this(CharBinding.Create(source), value)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>CharVariable</c> with a connection access and an initial value.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	/// <param name="value">
	/// The initial value.
	/// </param>
	public CharVariable(CharBinding source, Char value)
		: base(source, value)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>CharVariable</c> with a connection access.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	/// <param name="ioaddress">
	/// The address of the buffer.
	/// </param>
	public CharVariable(Address source, CacheKey ioaddress)
		: this(source, ioaddress, '\0')
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>CharVariable</c> with a connection access.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	/// <param name="ioaddress">
	/// The address of the buffer.
	/// </param>
	public CharVariable(CharBinding source, CacheKey ioaddress)
		: this(source, ioaddress, '\0')
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>CharVariable</c> with a connection access and an initial value.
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
	public CharVariable(Address source, CacheKey ioaddress, Char value)
		: this(CharBinding.Create(source), ioaddress, value)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>CharVariable</c> with a connection access and an initial value.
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
	public CharVariable(CharBinding source, CacheKey ioaddress, Char value)
		: base(source, ioaddress, value)
	{
	}

	#endregion

	public override String ToString()
	{
		// Char.ToString never returns null, so only the quoted form is produced.
		string text = CurrentValue().ToString();
		if (text == null)
		{
			text = ResourceStrings2.GetString(-1955383854);
		}
		else
		{
			text = ResourceStrings2.GetString(-1955383865) + text + ResourceStrings2.GetString(-1955383865);
		}
		// The short form is used when the name equals the type's own name; otherwise the full type
		// text is shown.
		if (Type.Name == Name)
		{
			return string.Format(ResourceStrings2.GetString(-1955384001), Type.GetTypeName(), Name, text);
		}
		return string.Format(ResourceStrings2.GetString(-1955384027), Type.ToString(), Name, text);
	}
	/// <summary>
	/// The device write must succeed before the cached value changes.
	/// </summary>
	protected override void WriteValue(Welrator.Advanced.PlcDeviceConnection connection, Char value)
	{
		connection.WriteChar((CharBinding)Type, value);
		CurrentValue(value);
	}

	/// <summary>
	/// Type must be a CharBinding, which every constructor ensures; the cache is refreshed from the
	/// read.
	/// </summary>
	protected override Char ReadValue(Welrator.Advanced.PlcDeviceConnection connection)
	{
		CurrentValue(connection.ReadChar((CharBinding)Type));
		return CurrentValue();
	}

	protected override NativeValueBase CreateChild(AccessContext access)
	{
		// The child copies this variable's name and current value onto the new access.
		return new CharVariable((Address)access, Name, CurrentValue());
	}
}

#endregion
