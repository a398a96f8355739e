/*
 * Refers to a data block by number, as a BlockAddress of kind DataBlock. It adds typed ordering
 * and equality operators, a checked conversion from string, and helpers that build addresses at
 * offsets inside the block. Equality and ordering both come down to BlockAddress.CompareTo.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
sealed class PlcDataTypeRef : BlockAddress, IEquatable<PlcDataTypeRef>, IComparable<PlcDataTypeRef>
{
	[DebuggerStepThrough]
	internal PlcDataTypeRef(int e)
		: base(BlockKind.DataBlock, e)
	{
	}

	[DebuggerStepThrough]
	protected PlcDataTypeRef(SerializationInfo e, StreamingContext @as)
		: base(e, @as)
	{
	}

	[DebuggerStepThrough]
	public static bool operator <(PlcDataTypeRef e, PlcDataTypeRef @as)
	{
		// The left operand must not be null. The > and >= operators swap their operands, so for
		// them the right operand must not be null.
		ArgumentGuard.ValidateNotNull(e, StringTable.Get(1156721094), false);
		return e.CompareTo(@as) < 0;
	}

	[DebuggerStepThrough]
	public static bool operator <=(PlcDataTypeRef e, PlcDataTypeRef @as)
	{
		ArgumentGuard.ValidateNotNull(e, StringTable.Get(1156721094), false);
		return e.CompareTo(@as) <= 0;
	}

	[DebuggerStepThrough]
	public static bool operator !=(PlcDataTypeRef e, PlcDataTypeRef @as)
	{
		return !(e == @as);
	}

	[DebuggerStepThrough]
	public static bool operator ==(PlcDataTypeRef e, PlcDataTypeRef @as)
	{
		// Two nulls compare equal; a null and a non-null never do.
		if ((object)e == null)
		{
			return (object)@as == null;
		}
		return e.Equals(@as);
	}

	[DebuggerStepThrough]
	public static bool operator >(PlcDataTypeRef e, PlcDataTypeRef @as)
	{
		return @as < e;
	}

	[DebuggerStepThrough]
	public static bool operator >=(PlcDataTypeRef e, PlcDataTypeRef @as)
	{
		return @as <= e;
	}

	[DebuggerStepThrough]
	public static implicit operator PlcDataTypeRef(string e)
	{
		BlockAddress address = BlockAddress.Parse(e);
		// A parsed string naming any block kind other than DataBlock throws FormatException.
		if (address.GetKind() != BlockKind.DataBlock)
		{
			throw new FormatException(StringTable.Get(1156722393));
		}
		return (PlcDataTypeRef)address;
	}

	public override int CompareTo(object? e)
	{
		// An argument of any other type becomes null through as before it is compared.
		return CompareTo(e as PlcDataTypeRef);
	}

	public int CompareTo(PlcDataTypeRef? e)
	{
		return base.CompareTo(e);
	}

	public override bool Equals(object? e)
	{
		return Equals(e as PlcDataTypeRef);
	}

	public bool Equals(PlcDataTypeRef? e)
	{
		return CompareTo(e) == 0;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public override void GetObjectData(SerializationInfo e, StreamingContext @as)
	{
		base.GetObjectData(e, @as);
	}

	/// <summary>
	/// Each helper returns a new address object of the shown type at the given offset inside this
	/// block.
	/// </summary>
	public PlcByte2 BitAt(int e)
	{
		return new PlcByte2(this, e);
	}

	public WordTag WordAt(int e)
	{
		return new WordTag(this, e);
	}

	public DWordValue ByteAt(int e)
	{
		return new DWordValue(this, e);
	}

	public LWordTag DWordAt(int e)
	{
		return new LWordTag(this, e);
	}
}
