using System;
using Welrator.Advanced;

#region Using Directives
#endregion

#region Code

/// <summary>
/// The class <c>ByteVariable</c> represents a pointer to either a byte of I/Os or a byte of memory area in S7 program.
/// </summary>
internal sealed class ByteVariable : PlcTypedValue<Byte>
{
	#region Construction

	/// <summary>
	/// Constructs a new instance of the class <c>ByteVariable</c> with a connection access.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	public ByteVariable(Address source)
		: this(source, (Byte)0)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ByteVariable</c> with a connection access.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	public ByteVariable(ByteDataType source)
		: this(source, (Byte)0)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ByteVariable</c> with a connection access and an initial value.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	/// <param name="value">
	/// The initial value.
	/// </param>
	public ByteVariable(Address source, Byte value)
		: this(ByteDataType.Create(source), value)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ByteVariable</c> with a connection access and an initial value.
	/// </summary>
	/// <param name="source">
	/// The access to a variable of the PLC.
	/// </param>
	/// <param name="value">
	/// The initial value.
	/// </param>
	public ByteVariable(ByteDataType source, Byte value)
		: base(source, value)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ByteVariable</c> with an address.
	/// </summary>
	/// <param name="ioaddress">
	/// The address of the buffer.
	/// </param>
	public ByteVariable(Address source, CacheKey ioaddress)
		: this(source, ioaddress, (Byte)0)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ByteVariable</c> with an address.
	/// </summary>
	/// <param name="ioaddress">
	/// The address of the buffer.
	/// </param>
	public ByteVariable(ByteDataType source, CacheKey ioaddress)
		: this(source, ioaddress, (Byte)0)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ByteVariable</c> with a connection access, address, and initial value.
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
	public ByteVariable(Address source, CacheKey ioaddress, Byte value)
		: this(ByteDataType.Create(source), ioaddress, value)
	{
	}

	/// <summary>
	/// Constructs a new instance of the class <c>ByteVariable</c> with a connection access, address, and initial value.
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
	public ByteVariable(ByteDataType source, CacheKey ioaddress, Byte value)
		: base(source, ioaddress, value)
	{
	}

	#endregion

	/// <summary>
	/// The value read is cached before it is returned, so CurrentValue matches the device after a
	/// successful read.
	/// </summary>
	protected override Byte ReadValue(Welrator.Advanced.PlcDeviceConnection connection)
	{
		// Type must be a ByteDataType; the constructors allow only that type, or one created from
		// an Address.
		CurrentValue(connection.ReadByte((ByteDataType)Type));
		return CurrentValue();
	}

	/// <summary>
	/// The child takes this variable's name and current value.
	/// </summary>
	protected override NativeValueBase CreateChild(AccessContext access)
	{
		return new ByteVariable((Address)access, Name, CurrentValue());
	}

	/// <summary>
	/// The cache is updated only after the device write returns, so a failed write leaves the old
	/// value in place.
	/// </summary>
	protected override void WriteValue(Welrator.Advanced.PlcDeviceConnection connection, Byte value)
	{
		connection.WriteByte((ByteDataType)Type, value);
		CurrentValue(value);
	}
}

#endregion
