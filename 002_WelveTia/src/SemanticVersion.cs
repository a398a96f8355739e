/*
 * Wraps an OperandName of the version token kind and gives it ordering, equality and string
 * conversion. Every comparison and equality check funnels into the base class's CompareTo, so all
 * operators agree with one ordering. Strings become versions by parsing them as a general operand
 * and rejecting any other kind.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.Contracts;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
internal sealed class SemanticVersion : OperandName, IEquatable<SemanticVersion>, IComparable<SemanticVersion>
{
	[DebuggerStepThrough]
	internal SemanticVersion() : base(TokenKind.Version)
	{
	}

	[DebuggerStepThrough]
	protected SemanticVersion(SerializationInfo info, StreamingContext context) : base(info, context)
	{
	}

	[DebuggerStepThrough]
	public static bool operator <(SemanticVersion left, SemanticVersion right)
	{
		Guard.NotNull((object)(left), ResourceStrings2.GetString(-1955383385), default(bool));
		return (left.CompareTo(right) < 0);
	}

	[DebuggerStepThrough]
	public static bool operator <=(SemanticVersion left, SemanticVersion right)
	{
		Guard.NotNull((object)(left), ResourceStrings2.GetString(-1955383385), default(bool));
		return (left.CompareTo(right) <= 0);
	}

	[DebuggerStepThrough]
	public static bool operator !=(SemanticVersion left, SemanticVersion right)
	{
		return !(left == right);
	}

	/// <summary>
	/// Casting to object compares references, which avoids calling this operator again; two nulls
	/// are equal, and a null left is never equal to a non-null right.
	/// </summary>
	[DebuggerStepThrough]
	public static bool operator ==(SemanticVersion left, SemanticVersion right)
	{
		if ((object)left == null)
		{
			return (object)right == null;
		}
		return left.Equals(right);
	}

	/// <summary>
	/// Swapping the operands reuses the less-than operator, so the null guard there applies to the
	/// right operand here.
	/// </summary>
	[DebuggerStepThrough]
	public static bool operator >(SemanticVersion left, SemanticVersion right)
	{
		return right < left;
	}

	[DebuggerStepThrough]
	public static bool operator >=(SemanticVersion left, SemanticVersion right)
	{
		return right <= left;
	}

	/// <summary>
	/// Parse may yield any operand kind; a string that parses to something other than a version
	/// throws FormatException instead of an invalid cast.
	/// </summary>
	[DebuggerStepThrough]
	public static implicit operator SemanticVersion(string value)
	{
		OperandName operand = OperandName.Parse(value);
		if (operand.Kind() != TokenKind.Version)
		{
			throw new FormatException(ResourceStrings2.GetString(-1955386528));
		}
		return (SemanticVersion)operand;
	}

	public override int CompareTo(object obj)
	{
		return this.CompareTo(obj as SemanticVersion);
	}

	public int CompareTo(SemanticVersion other)
	{
		return base.CompareTo((OperandName)other);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as SemanticVersion);
	}

	/// <summary>
	/// Equality means a comparison result of zero.
	/// </summary>
	public bool Equals(SemanticVersion other)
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

	/// <summary>
	/// Each call builds a new wrapper over this instance and the index; nothing is cached.
	/// </summary>
	public ArrayOfType GetSegment(int index)
	{
		return new ArrayOfType(this, index);
	}

	public Chunk GetChunk(int index)
	{
		return new Chunk(this, index);
	}

	public ItemView GetPiece(int index)
	{
		return new ItemView(this, index);
	}
}
