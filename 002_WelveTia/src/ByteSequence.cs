using System;
using System.Diagnostics.CodeAnalysis;
using Int32 = System.Int32;

internal sealed class ByteSequence : ColumnBase<byte>
{
	public ByteSequence(CacheKey key, int length)
		: this(ByteArrayAddress.Create(length), key)
	{
	}

	public ByteSequence(Address address, CacheKey key, int length)
		: this(ByteArrayAddress.Create(address, length), key)
	{
	}

	public ByteSequence(ByteArrayAddress address, CacheKey key)
		: base(address, key)
	{
	}

	/// <summary>
	/// An absolute tag is returned unchanged; a relative one is resolved against the given address
	/// into a new sequence.
	/// </summary>
	public override BoundNode Narrow(Address address)
	{
		Guard.ArgumentNotNull(address, ResourceStrings2.GetString(-1955383936), false);
		return Tag().IsAbsolute() ? this : new ByteSequence((ByteArrayAddress)Tag().Resolve(address), TagName());
	}

	/// <summary>
	/// Cast throws unless the address is a ByteArrayAddress.
	/// </summary>
	protected override TagBase Wrap(Address2 address)
	{
		return new ByteSequence((ByteArrayAddress)address, TagName());
	}
}
