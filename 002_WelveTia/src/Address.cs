/*
 * Data-block address that adds equality, ordering and string conversion on top of BlockAddress,
 * whose comparison does the real work: Equals and every operator end in base.CompareTo. It
 * serializes exactly as its base does, and its four Create methods wrap it together with a number
 * in PlcByte2, WordTag, DWordValue and LWordTag objects.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
[Serializable]
internal sealed class Address : BlockAddress, IEquatable<Address>, IComparable<Address>
{
	[DebuggerStepThrough]
	internal Address() : base(BlockKind.DataBlock)
	{
	}
	[DebuggerStepThrough]
	protected Address(SerializationInfo oInfo, StreamingContext oContext) : base(oInfo, oContext)
	{
	}
	/// <summary>
	/// A null left operand is rejected; a null right operand is passed on to CompareTo and handled
	/// by the base class.
	/// </summary>
	[DebuggerStepThrough]
	public static bool operator <(Address oLeft, Address oRight)
	{
		ArgumentGuard.ValidateNotNull(oLeft, "oLeft", false);
		return oLeft.CompareTo(oRight) < 0;
	}
	[DebuggerStepThrough]
	public static bool operator <=(Address oLeft, Address oRight)
	{
		ArgumentGuard.ValidateNotNull(oLeft, "oLeft", false);
		return oLeft.CompareTo(oRight) <= 0;
	}
	[DebuggerStepThrough]
	public static bool operator !=(Address oLeft, Address oRight)
	{
		return !(oLeft == oRight);
	}
	[DebuggerStepThrough]
	public static bool operator ==(Address oLeft, Address oRight)
	{
		if ((object)oLeft == null)
		{
			return (object)oRight == null;
		}
		return oLeft.Equals(oRight);
	}
	[DebuggerStepThrough]
	public static bool operator >(Address oLeft, Address oRight)
	{
		return oRight < oLeft;
	}
	[DebuggerStepThrough]
	public static bool operator >=(Address oLeft, Address oRight)
	{
		return oRight <= oLeft;
	}
	[DebuggerStepThrough]
	public static implicit operator Address(string sSymbolName)
	{
		BlockAddress blockAddress = BlockAddress.Parse(sSymbolName);
		if (blockAddress.GetKind() != BlockKind.DataBlock)
		{
			throw new FormatException(ResourceText.Ex_WrongNumberOfSymbolNameParts);
		}
		return (Address)blockAddress;
	}
	/// <summary>
	/// Any argument that is not an Address becomes null through the as cast, so comparing with
	/// another type behaves like comparing with null.
	/// </summary>
	public override int CompareTo(object oRight)
	{
		return this.CompareTo(oRight as Address);
	}
	public int CompareTo(Address oRight)
	{
		return base.CompareTo(oRight);
	}
	public override bool Equals(object oRight)
	{
		return this.Equals(oRight as Address);
	}
	public bool Equals(Address oRight)
	{
		return this.CompareTo(oRight) == 0;
	}
	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public override void GetObjectData(SerializationInfo oInfo, StreamingContext oContext)
	{
		base.GetObjectData(oInfo, oContext);
	}
	public PlcByte2 CreateBitAddress(int oDbNumber)
	{
		return new PlcByte2(this, oDbNumber);
	}
	public WordTag CreateByteAddress(int oDbNumber)
	{
		return new WordTag(this, oDbNumber);
	}
	public DWordValue CreateWordAddress(int oDbNumber)
	{
		return new DWordValue(this, oDbNumber);
	}
	public LWordTag CreateDoubleWordAddress(int oDbNumber)
	{
		return new LWordTag(this, oDbNumber);
	}
}
