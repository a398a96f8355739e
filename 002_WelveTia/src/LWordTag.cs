using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Welrator.Advanced;

/// <summary>
/// An address of LWord raw type; ordering, equality and hash come from the base comparison.
/// </summary>
[Serializable]
internal sealed class LWordTag : PlcAddress2, IEquatable<LWordTag>, IComparable<LWordTag>
{
	[DebuggerStepThrough]
	public LWordTag(BlockAddress block, int offset)
		: base(block, PlcRawType.LWord, offset)
	{
	}

	[DebuggerStepThrough]
	public LWordTag(BlockKind kind, int number, int offset)
		: base(kind, number, PlcRawType.LWord, offset)
	{
	}

	[DebuggerStepThrough]
	public LWordTag(BlockKind kind, int offset)
		: base(kind, PlcRawType.LWord, offset)
	{
	}

	protected LWordTag(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	[DebuggerStepThrough]
	public static bool operator <(LWordTag left, LWordTag right)
	{
		// Only left is checked for null; the > and >= operators swap their operands, so for them
		// it is the right operand that must not be null.
		ArgumentGuard.ValidateNotNull(left, StringTable.GetString(1156721094), false);
		return left.CompareTo(right) < 0;
	}

	[DebuggerStepThrough]
	public static bool operator <=(LWordTag left, LWordTag right)
	{
		ArgumentGuard.ValidateNotNull(left, StringTable.GetString(1156721094), false);
		return left.CompareTo(right) <= 0;
	}

	[DebuggerStepThrough]
	public static bool operator !=(LWordTag left, LWordTag right)
	{
		return !(left == right);
	}

	[DebuggerStepThrough]
	public static bool operator ==(LWordTag left, LWordTag right)
	{
		// Two nulls are equal and null never equals an instance, so == can be used on null
		// references.
		if (left is null)
		{
			return right is null;
		}
		return left.Equals(right);
	}

	[DebuggerStepThrough]
	public static bool operator >(LWordTag left, LWordTag right)
	{
		return right < left;
	}

	[DebuggerStepThrough]
	public static bool operator >=(LWordTag left, LWordTag right)
	{
		return right <= left;
	}

	[DebuggerStepThrough]
	public static implicit operator LWordTag(string text)
	{
		PlcAddress2 address = PlcAddress2.Parse(text);
		// Text that parses to any other raw type is rejected with FormatException, not returned as
		// a different tag kind.
		if (address.GetDataType() != PlcRawType.LWord)
		{
			throw new FormatException(StringTable.GetString(1156724561));
		}
		return (LWordTag)address;
	}

	public override int CompareTo(object obj)
	{
		return CompareTo(obj as LWordTag);
	}

	public int CompareTo(LWordTag other)
	{
		return base.CompareTo(other);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as LWordTag);
	}

	/// <summary>
	/// Equality is a base comparison of 0, so it always agrees with the ordering operators.
	/// </summary>
	public bool Equals(LWordTag other)
	{
		return CompareTo(other) == 0;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
