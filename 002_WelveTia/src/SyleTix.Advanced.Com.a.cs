/*
 * Defines an address operand whose ordering, equality and hashing all come from the base operand
 * name, through one CompareTo path. Strings convert implicitly by parsing and rejecting any
 * operand whose kind is not the default token kind. An instance also creates bit, word and tag
 * accessors bound to itself.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
internal sealed class PlcAddress : OperandName, IEquatable<PlcAddress>, IComparable<PlcAddress>
{
	/// <summary>
	/// Passes the default token kind, which is the only kind the string conversion accepts.
	/// </summary>
	[DebuggerStepThrough]
	internal PlcAddress()
		: base(default(TokenKind))
	{
	}

	[DebuggerStepThrough]
	private PlcAddress(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	[DebuggerStepThrough]
	public static bool operator <(PlcAddress left, PlcAddress right)
	{
		Guard.NotNull(left, ResourceStrings2.GetString(-1955383385), false);
		return left.CompareTo(right) < 0;
	}

	[DebuggerStepThrough]
	public static bool operator <=(PlcAddress left, PlcAddress right)
	{
		Guard.NotNull(left, ResourceStrings2.GetString(-1955383385), false);
		return left.CompareTo(right) <= 0;
	}

	[DebuggerStepThrough]
	public static bool operator !=(PlcAddress left, PlcAddress right)
	{
		return !(left == right);
	}

	/// <summary>
	/// Two nulls are equal, and a null left with a non-null right is unequal, without calling
	/// Equals.
	/// </summary>
	[DebuggerStepThrough]
	public static bool operator ==(PlcAddress left, PlcAddress right)
	{
		if ((object)left == null)
		{
			return (object)right == null;
		}
		return left.Equals(right);
	}

	/// <summary>
	/// Swaps the operands, so a &gt; b is evaluated as b &lt; a and the check on the left operand
	/// applies to b.
	/// </summary>
	[DebuggerStepThrough]
	public static bool operator >(PlcAddress left, PlcAddress right)
	{
		return right < left;
	}

	[DebuggerStepThrough]
	public static bool operator >=(PlcAddress left, PlcAddress right)
	{
		return right <= left;
	}

	/// <summary>
	/// A string that parses to an operand of another kind throws FormatException before the cast is
	/// reached.
	/// </summary>
	[DebuggerStepThrough]
	public static implicit operator PlcAddress(string value)
	{
		OperandName operand = OperandName.Parse(value);
		if (operand.Kind() != default(TokenKind))
		{
			throw new FormatException(ResourceStrings2.GetString(-1955385978));
		}
		return (PlcAddress)operand;
	}

	public override int CompareTo(object other)
	{
		return CompareTo(other as PlcAddress);
	}

	public int CompareTo(PlcAddress other)
	{
		return base.CompareTo((OperandName)other);
	}

	public override bool Equals(object other)
	{
		return Equals(other as PlcAddress);
	}

	/// <summary>
	/// Equal means CompareTo returns 0, which keeps equality consistent with the ordering
	/// operators.
	/// </summary>
	public bool Equals(PlcAddress other)
	{
		return CompareTo(other) == 0;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
	}

	public ArrayOfType CreateBitAccessor(int bitOffset)
	{
		return new ArrayOfType(this, bitOffset);
	}

	public Chunk CreateWordAccessor(int count)
	{
		return new Chunk(this, count);
	}

	public ItemView CreateTagAccessor(int length)
	{
		return new ItemView(this, length);
	}
}
