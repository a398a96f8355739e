/*
 * A 64-bit integer tag value that keeps a local copy in step with the device. Every constructor
 * funnels into one of the two base constructors: the value defaults to 0, and a plain Address is
 * wrapped with LongTag.Create. Reads store the device value before returning it, and writes change
 * the local value only after the device write.
 */
using Welrator.Advanced;

internal sealed class Int64Variable : PlcTypedValue<long>
{
	public Int64Variable(Address address) : this(address, 0L)
	{
	}

	public Int64Variable(LongTag address) : this(address, 0L)
	{
	}

	public Int64Variable(Address address, long value) : this(LongTag.Create(address), value)
	{
	}

	public Int64Variable(LongTag address, long value) : base(address, value)
	{
	}

	public Int64Variable(Address address, CacheKey name) : this(address, name, 0L)
	{
	}

	public Int64Variable(LongTag address, CacheKey name) : this(address, name, 0L)
	{
	}

	public Int64Variable(Address address, CacheKey name, long value) : this(LongTag.Create(address), name, value)
	{
	}

	public Int64Variable(LongTag address, CacheKey name, long value) : base(address, name, value)
	{
	}

	protected override long ReadValue(PlcDeviceConnection domain)
	{
		// The value is stored first, so the returned value and later GetValue calls agree.
		this.SetValue(domain.ReadInt64((LongTag)this.Type));
		return this.GetValue();
	}

	protected override NativeValueBase CreateSibling(AccessContext context)
	{
		// The sibling sits at the context's address but keeps this variable's name and current
		// value.
		return new Int64Variable((Address)context, this.Name, this.GetValue());
	}

	protected override void WriteValue(PlcDeviceConnection domain, long element)
	{
		domain.WriteInt64((LongTag)this.Type, element);
		// Set only after WriteInt64 returns, so a failed write leaves the cached value as it was.
		this.SetValue(element);
	}
}
