/*
 * A sealed operand name fixed to the Token kind. Its equality, ordering and hashing all defer to
 * the base comparison and hash. A string converts only when OperandName.Parse yields this kind.
 * The last three methods pair this token with an index inside wrapper objects.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

[Serializable]
internal sealed class Token : OperandName, IEquatable<Token>, IComparable<Token>
{
	[DebuggerStepThrough]
	internal Token()
		: base(TokenKind.Token)
	{
	}

	[DebuggerStepThrough]
	protected Token(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	[DebuggerStepThrough]
	public static bool operator <(Token left, Token right)
	{
		// Only the left operand is guarded. Right goes straight to CompareTo, so its null handling
		// is whatever the base comparison does.
		Guard.NotNull(left, ResourceStrings2.GetString(-1955383385), false);
		return left.CompareTo(right) < 0;
	}

	[DebuggerStepThrough]
	public static bool operator <=(Token left, Token right)
	{
		Guard.NotNull(left, ResourceStrings2.GetString(-1955383385), false);
		return left.CompareTo(right) <= 0;
	}

	[DebuggerStepThrough]
	public static bool operator !=(Token left, Token right)
	{
		return !(left == right);
	}

	[DebuggerStepThrough]
	public static bool operator ==(Token left, Token right)
	{
		// The cast to object keeps this null check from calling this operator again. Two nulls
		// compare equal.
		if ((object)left != null)
		{
			return left.Equals(right);
		}
		return (object)right == null;
	}

	[DebuggerStepThrough]
	public static bool operator >(Token left, Token right)
	{
		// Swapping the operands reuses < and <=, so here a null right operand is what trips the
		// guard.
		return right < left;
	}

	[DebuggerStepThrough]
	public static bool operator >=(Token left, Token right)
	{
		return right <= left;
	}

	[DebuggerStepThrough]
	public static implicit operator Token(string value)
	{
		OperandName operand = OperandName.Parse(value);
		// Parse can return other kinds. Checking first turns that case into a FormatException
		// instead of a failed cast.
		if (operand.Kind() != TokenKind.Token)
		{
			throw new FormatException(ResourceStrings2.GetString(-1955387201));
		}
		return (Token)operand;
	}

	public override int CompareTo(object obj)
	{
		// Any argument that is not a Token reaches the typed overload as null.
		return CompareTo(obj as Token);
	}

	public int CompareTo(Token other)
	{
		return base.CompareTo(other);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as Token);
	}

	public bool Equals(Token other)
	{
		// Equality is defined as a comparison result of zero, so Equals and CompareTo cannot
		// disagree.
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

	public ArrayOfType Slice(int index)
	{
		return new ArrayOfType(this, index);
	}

	public Chunk Cursor(int index)
	{
		return new Chunk(this, index);
	}

	public ItemView Iterate(int index)
	{
		return new ItemView(this, index);
	}
}
