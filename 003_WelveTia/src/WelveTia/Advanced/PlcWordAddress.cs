/*
 * Represents a PLC address whose raw type is always Word, fixed by every constructor. Ordering,
 * equality and hashing all go through the base PlcAddress comparison, so two word addresses are
 * equal exactly when CompareTo returns 0. The relational operators build on CompareTo. The
 * implicit string conversion lets code write a word address as text and rejects text that parses
 * to another raw type.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using PlcAccess;

namespace WelveTia.Advanced;

/// <summary>Represents the address of a word in the data space of a PLC device.</summary>
[Serializable]
public sealed class PlcWordAddress : PlcAddress, IEquatable<PlcWordAddress>, IComparable<PlcWordAddress>
{
	/// <summary>Initializes a new instance of the <see cref="PlcWordAddress"/> class.</summary>
	/// <param name="operand">The operand of the address.</param>
	/// <param name="byteNumber">The byte number of the address.</param>
	[DebuggerStepThrough]
	public PlcWordAddress(PlcOperand operand, int byteNumber)
		: base(operand, PlcRawType.Word, byteNumber)
	{
	}

	/// <summary>Initializes a new instance of the <see cref="PlcWordAddress"/> class.</summary>
	/// <param name="operandType">The operand type of the address.</param>
	/// <param name="operandNumber">The operand number of the address.</param>
	/// <param name="byteNumber">The byte number of the address.</param>
	[DebuggerStepThrough]
	public PlcWordAddress(PlcOperandType operandType, int operandNumber, int byteNumber)
		: base(operandType, operandNumber, PlcRawType.Word, byteNumber)
	{
	}

	/// <summary>Initializes a new instance of the <see cref="PlcWordAddress"/> class.</summary>
	/// <param name="operandType">The operand type of the address.</param>
	/// <param name="byteNumber">The byte number of the address.</param>
	[DebuggerStepThrough]
	public PlcWordAddress(PlcOperandType operandType, int byteNumber)
		: base(operandType, PlcRawType.Word, byteNumber)
	{
	}

	/// <summary>Initializes a new instance of the <see cref="PlcWordAddress"/> class with serialized data.</summary>
	/// <param name="info">The serialized object data.</param>
	/// <param name="context">The contextual information about the source.</param>
	protected PlcWordAddress(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	[DebuggerStepThrough]
	public static bool operator <(PlcWordAddress left, PlcWordAddress right)
	{
		// Only the left operand is guarded; the right may be null and is passed to CompareTo as
		// is.
		Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
		return left.CompareTo(right) < 0;
	}

	[DebuggerStepThrough]
	public static bool operator <=(PlcWordAddress left, PlcWordAddress right)
	{
		Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
		return left.CompareTo(right) <= 0;
	}

	/// <summary>
	/// Defined through ==, so the null handling there applies here as well.
	/// </summary>
	[DebuggerStepThrough]
	public static bool operator !=(PlcWordAddress left, PlcWordAddress right)
		=> !(left == right);

	[DebuggerStepThrough]
	public static bool operator ==(PlcWordAddress left, PlcWordAddress right)
	{
		// Two null references are equal, and a null left with a non-null right is unequal; a
		// non-null left defers to Equals.
		if (left is null)
			return right is null;
		return left.Equals(right);
	}

	/// <summary>
	/// Swapping operands turns a &gt; b into b &lt; a, so the null guard in &lt; applies to the
	/// right operand of &gt;.
	/// </summary>
	[DebuggerStepThrough]
	public static bool operator >(PlcWordAddress left, PlcWordAddress right)
		=> right < left;

	/// <summary>
	/// Same swap as &gt;, so a &gt;= b becomes b &lt;= a and the right operand must not be null.
	/// </summary>
	[DebuggerStepThrough]
	public static bool operator >=(PlcWordAddress left, PlcWordAddress right)
		=> right <= left;

	/// <summary>Converts the specified text to a word address.</summary>
	/// <param name="value">The text of the address.</param>
	/// <exception cref="FormatException">The address does not designate a word.</exception>
	[DebuggerStepThrough]
	public static implicit operator PlcWordAddress(string value)
	{
		PlcAddress address = PlcAddress.Parse(value);
		// Text that parses to any raw type other than Word is rejected here with a
		// FormatException, before the cast below.
		if (address.RawType != PlcRawType.Word)
			throw new FormatException(StringResources.GetString(-1445227186));
		// The cast requires Parse to have produced a PlcWordAddress instance; otherwise it throws
		// an InvalidCastException.
		return (PlcWordAddress)address;
	}

	/// <summary>
	/// Any object that is not a PlcWordAddress becomes null through the as cast before the
	/// comparison.
	/// </summary>
	public override int CompareTo(object obj)
		=> CompareTo(obj as PlcWordAddress);

	public int CompareTo(PlcWordAddress other)
		=> base.CompareTo((PlcAddress)other);

	public override bool Equals(object obj)
		=> Equals(obj as PlcWordAddress);

	/// <summary>
	/// Equality is defined as a zero comparison, so it always agrees with the ordering operators.
	/// </summary>
	public bool Equals(PlcWordAddress other)
		=> CompareTo(other) == 0;

	/// <summary>
	/// Taken from the base class unchanged, as this class declares no fields of its own.
	/// </summary>
	public override int GetHashCode()
		=> base.GetHashCode();
}
