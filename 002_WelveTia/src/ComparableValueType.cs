/*
 * Holds a block address of the Value kind, with full ordering and equality. All comparisons go
 * through BlockAddress.CompareTo, and hashing goes through the base class, so the two stay
 * consistent. A string converts implicitly by parsing, and only Value-kind addresses are accepted.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using Welrator.Advanced;
using Welrator.Advanced.WelratorS7;
[global::System.SerializableAttribute]
internal sealed class ComparableValueType : BlockAddress, global::System.IEquatable<ComparableValueType>, global::System.IComparable<ComparableValueType>
{
	[global::System.Diagnostics.DebuggerStepThroughAttribute]
	internal ComparableValueType(int number) : base(BlockKind.Value, number)
	{
	}

	[global::System.Diagnostics.DebuggerStepThroughAttribute]
	protected ComparableValueType(global::System.Runtime.Serialization.SerializationInfo info, global::System.Runtime.Serialization.StreamingContext context) : base(info, context)
	{
	}

	[global::System.Diagnostics.DebuggerStepThroughAttribute]
	public static bool operator <(ComparableValueType left, ComparableValueType right)
	{
		// left must not be null here. The > and >= operators swap their operands, so for them the
		// right operand must not be null.
		ArgumentGuard.ValidateNotNull(left, StringTable.Get(1156721094), false);
		return left.CompareTo(right) < 0;
	}

	[global::System.Diagnostics.DebuggerStepThroughAttribute]
	public static bool operator <=(ComparableValueType left, ComparableValueType right)
	{
		ArgumentGuard.ValidateNotNull(left, StringTable.Get(1156721094), false);
		return left.CompareTo(right) <= 0;
	}

	[global::System.Diagnostics.DebuggerStepThroughAttribute]
	public static bool operator !=(ComparableValueType left, ComparableValueType right)
	{
		return !(left == right);
	}

	[global::System.Diagnostics.DebuggerStepThroughAttribute]
	public static bool operator ==(ComparableValueType left, ComparableValueType right)
	{
		// Two nulls are equal, one null against a non-null is unequal, and otherwise Equals
		// decides.
		if ((object)left == null)
		{
			return (object)right == null;
		}
		return left.Equals(right);
	}

	[global::System.Diagnostics.DebuggerStepThroughAttribute]
	public static bool operator >(ComparableValueType left, ComparableValueType right)
	{
		return right < left;
	}

	[global::System.Diagnostics.DebuggerStepThroughAttribute]
	public static bool operator >=(ComparableValueType left, ComparableValueType right)
	{
		return right <= left;
	}

	[global::System.Diagnostics.DebuggerStepThroughAttribute]
	public static implicit operator ComparableValueType(string value)
	{
		BlockAddress address = BlockAddress.Parse(value);
		if (address.GetKind() != BlockKind.Value)
		{
			// A parsed address of any other kind is rejected with FormatException.
			throw new global::System.FormatException(StringTable.Get(1156722393));
		}
		// If Parse returns a Value-kind BlockAddress that is not this class, the cast throws
		// InvalidCastException.
		return (ComparableValueType)address;
	}

	public override int CompareTo(object obj)
	{
		// An argument of another type is passed on as null, and the base comparison decides the
		// result.
		return this.CompareTo(obj as ComparableValueType);
	}

	public int CompareTo(ComparableValueType other)
	{
		return base.CompareTo(other);
	}

	public override bool Equals(object obj)
	{
		return this.Equals(obj as ComparableValueType);
	}

	public bool Equals(ComparableValueType other)
	{
		// Equality means a comparison of zero, so == and CompareTo always agree.
		return this.CompareTo(other) == 0;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}

	[SecurityPermissionAttribute(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
	public override void GetObjectData(SerializationInfo info, StreamingContext context)
	{
		base.GetObjectData(info, context);
	}
}
