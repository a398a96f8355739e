/*
 * Address of a value whose raw type is always PlcRawType.Word, placed in a block or by block kind.
 * It adds typed ordering and equality operators and a checked conversion from string. All
 * comparisons defer to PlcAddress2.CompareTo, so equality means a comparison result of 0.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using Welrator.Advanced;

[Serializable]
sealed class WordTag : PlcAddress2, IEquatable<WordTag>, IComparable<WordTag>
{
	/// <summary>
	/// Places the word at the given offset inside the given block.
	/// </summary>
	[DebuggerStepThrough]
	public WordTag(BlockAddress e, int @as)
		: base(e, PlcRawType.Word, @as)
	{
	}

	[DebuggerStepThrough]
	public WordTag(BlockKind e, int @as, int by)
		: base(e, @as, PlcRawType.Word, by)
	{
	}

	[DebuggerStepThrough]
	public WordTag(BlockKind e, int @as)
		: base(e, PlcRawType.Word, @as)
	{
	}

	protected WordTag(SerializationInfo e, StreamingContext @as)
		: base(e, @as)
	{
	}

	[DebuggerStepThrough]
	public static bool operator <(WordTag e, WordTag @as)
	{
		// The left operand must not be null. The > and >= operators swap their operands, so for
		// them the right operand must not be null.
		ArgumentGuard.ValidateNotNull(e, StringTable.Get(1156721094), false);
		return e.CompareTo(@as) < 0;
	}

	[DebuggerStepThrough]
	public static bool operator <=(WordTag e, WordTag @as)
	{
		ArgumentGuard.ValidateNotNull(e, StringTable.Get(1156721094), false);
		return e.CompareTo(@as) <= 0;
	}

	[DebuggerStepThrough]
	public static bool operator !=(WordTag e, WordTag @as)
	{
		return !(e == @as);
	}

	[DebuggerStepThrough]
	public static bool operator ==(WordTag e, WordTag @as)
	{
		// Two nulls compare equal; a null and a non-null never do.
		if ((object)e == null)
		{
			return (object)@as == null;
		}
		return e.Equals(@as);
	}

	[DebuggerStepThrough]
	public static bool operator >(WordTag e, WordTag @as)
	{
		return @as < e;
	}

	[DebuggerStepThrough]
	public static bool operator >=(WordTag e, WordTag @as)
	{
		return @as <= e;
	}

	[DebuggerStepThrough]
	public static implicit operator WordTag(string e)
	{
		PlcAddress2 address = PlcAddress2.Parse(e);
		// A string that parses to any raw type other than Word throws FormatException.
		if (address.GetDataType() != PlcRawType.Word)
		{
			throw new FormatException(StringTable.Get(1156710738));
		}
		return (WordTag)address;
	}

	public override int CompareTo(object? e)
	{
		// An argument of any other type becomes null through as before it is compared.
		return CompareTo(e as WordTag);
	}

	public int CompareTo(WordTag? e)
	{
		return base.CompareTo(e);
	}

	public override bool Equals(object? e)
	{
		return Equals(e as WordTag);
	}

	public bool Equals(WordTag? e)
	{
		return CompareTo(e) == 0;
	}

	public override int GetHashCode()
	{
		return base.GetHashCode();
	}
}
