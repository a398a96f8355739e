/*
 * Holds a 32-bit integer tag value and moves it to and from a device connection. Each constructor
 * chains to one of two base calls. Address overloads convert through TagDescriptor.FromAddress,
 * and overloads without a value start at 0.
 */
using Welrator.Advanced;

internal sealed class IntegerTag : PlcTypedValue<int>
{
	public IntegerTag(Address address)
		: this(address, 0)
	{
	}

	public IntegerTag(TagDescriptor descriptor)
		: this(descriptor, 0)
	{
	}

	public IntegerTag(Address address, int value)
		: this(TagDescriptor.FromAddress(address), value)
	{
	}

	public IntegerTag(TagDescriptor descriptor, int value)
		: base((Address2)descriptor, value)
	{
	}

	public IntegerTag(Address address, CacheKey key)
		: this(address, key, 0)
	{
	}

	public IntegerTag(TagDescriptor descriptor, CacheKey key)
		: this(descriptor, key, 0)
	{
	}

	public IntegerTag(Address address, CacheKey key, int value)
		: this(TagDescriptor.FromAddress(address), key, value)
	{
	}

	public IntegerTag(TagDescriptor descriptor, CacheKey key, int value)
		: base((Address2)descriptor, key, value)
	{
	}

	/// <summary>
	/// Stores the read value before returning it, so the returned value and the held value match.
	/// </summary>
	protected override int ReadValue(PlcDeviceConnection connection)
	{
		Write(connection.ReadInt32((TagDescriptor)(object)Type));
		return Write();
	}

	protected override NativeValueBase CreateElement(AccessContext context)
	{
		return new IntegerTag((Address)context, Name, Write());
	}

	/// <summary>
	/// The device write comes first, so if it throws, the held value stays unchanged.
	/// </summary>
	protected override void WriteValue(PlcDeviceConnection connection, int value)
	{
		connection.WriteInt32((TagDescriptor)(object)Type, value);
		Write(value);
	}
}
