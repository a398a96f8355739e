/*
 * Holds a boolean array tag value tied to an array address, reading and writing it through a
 * device connection while keeping a local array in step. Reads and writes copy into the existing
 * local array rather than replacing it, so the length fixed at construction is kept. Element
 * handles are built on demand for each index from the array address's element.
 */
using System;
using Welrator.Advanced;

internal sealed class BoolArrayVariable : ArrayTagBase<bool, NativeBooleanHandle>
{
	public BoolArrayVariable(BoolArrayAddress address) : base(address, Array.Empty<bool>())
	{
	}

	/// <summary>
	/// Sizes the address and a zero-filled value array from the same length, so both agree.
	/// </summary>
	public BoolArrayVariable(Address address, int length) : this(BoolArrayAddress.Create(address, length), new bool[length])
	{
	}

	public BoolArrayVariable(Address address, params bool[] value) : this(BoolArrayAddress.Create(address, value.Length), value)
	{
	}

	public BoolArrayVariable(BoolArrayAddress address, params bool[] value) : base(address, value)
	{
	}

	public BoolArrayVariable(Address address, CacheKey name, int length) : base(BoolArrayAddress.Create(address, length), name, Array.Empty<bool>())
	{
	}

	public BoolArrayVariable(Address address, CacheKey name, params bool[] value) : base(BoolArrayAddress.Create(address, value.Length), name, value)
	{
	}

	public BoolArrayVariable(BoolArrayAddress address, CacheKey name, params bool[] value) : base(address, name, value)
	{
	}

	protected override NativeBooleanHandle CreateItem(int item)
	{
		BoolAddress address = (BoolAddress)this.Type.GetElement(item);
		// The element name comes from a resource format string filled with the array's name and
		// the index.
		string text = string.Format(ResourceStrings2.GetString(-1955383918), this.Name, item);
		return new NativeBooleanHandle(address, (CacheKey)text, this[item]);
	}

	protected override bool[] ReadValue(PlcDeviceConnection domain)
	{
		bool[] array = domain.ReadBoolean((BoolArrayAddress)this.Type);
		bool[] array2 = this.GetValue();
		// Copying only the shorter length keeps the local array's size. For example, a 10-element
		// read into an 8-element value fills just the first 8, and an empty value from the
		// address-only constructors stays empty.
		Array.Copy(array, array2, Math.Min(array.Length, array2.Length));
		// Returns the same local array that was just filled, not the raw device result.
		return this.GetValue();
	}

	protected override NativeValueBase CreateSibling(AccessContext context)
	{
		return new BoolArrayVariable((Address)context, this.Name, this.CopyValue());
	}

	protected override void WriteValue(PlcDeviceConnection domain, bool[] element)
	{
		// The device write comes first, so if WriteBoolean throws, the local array is left
		// unchanged.
		domain.WriteBoolean((BoolArrayAddress)this.Type, element);
		bool[] array = this.GetValue();
		// As in ReadValue, copying the shorter length means a longer input is cut to the local
		// size.
		Array.Copy(element, array, Math.Min(element.Length, array.Length));
	}
}
