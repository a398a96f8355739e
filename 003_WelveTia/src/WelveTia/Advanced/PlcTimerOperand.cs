using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace WelveTia.Advanced
{
	/// <summary>
	/// Provides a means of managing PLC timer addresses.
	/// </summary>
	[Serializable]
	public class PlcTimerOperand : PlcOperand, IEquatable<PlcTimerOperand>, IComparable<PlcTimerOperand>
	{
		/// <summary>
		/// Creates a new instance of a timer operand.
		/// </summary>
		[DebuggerStepThrough]
		internal PlcTimerOperand() : base(PlcOperandType.Timer)
		{
		}

		/// <summary>
		/// Deserializes a PLC timer operand.
		/// </summary>
		/// <param name="info">The serialization info.</param>
		/// <param name="context">The streaming context.</param>
		[DebuggerStepThrough]
		protected PlcTimerOperand(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// Gets if the specified operand is 'less than' the other.
		/// </summary>
		/// <param name="left">The operand to compare against.</param>
		/// <param name="right">The operand to compare.</param>
		/// <returns>True if the specified operand is 'less than' the other.</returns>
		[DebuggerStepThrough]
		public static bool operator <(PlcTimerOperand left, PlcTimerOperand right)
		{
			// Only left is checked here; right goes to CompareTo as is, even when null.
			ArgumentGuard.ValidateNotNull(left, nameof(left), false);
			return left.CompareTo(right) < 0;
		}

		/// <summary>
		/// Gets if the specified operand is 'less than' or 'equal to' the other.
		/// </summary>
		/// <param name="left">The operand to compare against.</param>
		/// <param name="right">The operand to compare.</param>
		/// <returns>True if the specified operand is 'less than' or 'equal to' the other.</returns>
		[DebuggerStepThrough]
		public static bool operator <=(PlcTimerOperand left, PlcTimerOperand right)
		{
			// Only left is checked here; right goes to CompareTo as is, even when null.
			ArgumentGuard.ValidateNotNull(left, nameof(left), false);
			return left.CompareTo(right) <= 0;
		}

		/// <summary>
		/// Gets if the specified operand is 'not equal to' the other.
		/// </summary>
		/// <param name="left">The operand to compare against.</param>
		/// <param name="right">The operand to compare.</param>
		/// <returns>True if the specified operand is 'not equal to' the other.</returns>
		[DebuggerStepThrough]
		public static bool operator !=(PlcTimerOperand left, PlcTimerOperand right)
		{
			// Defined through == so that both operators treat null in the same way.
			return !(left == right);
		}

		/// <summary>
		/// Gets if the specified operand is 'equal to' the other.
		/// </summary>
		/// <param name="left">The operand to compare against.</param>
		/// <param name="right">The operand to compare.</param>
		/// <returns>True if the specified operand is 'equal to' the other.</returns>
		[DebuggerStepThrough]
		public static bool operator ==(PlcTimerOperand left, PlcTimerOperand right)
		{
			// Uses 'is null' rather than == so the check does not call back into this operator.
			if (left is null)
			{
				return right is null;
			}

			// Goes through Equals(PlcTimerOperand), so equality means the comparison result is
			// zero.
			return left.Equals(right);
		}

		/// <summary>
		/// Gets if the specified operand is 'greater than' the other.
		/// </summary>
		/// <param name="left">The operand to compare against.</param>
		/// <param name="right">The operand to compare.</param>
		/// <returns>True if the specified operand is 'greater than' the other.</returns>
		[DebuggerStepThrough]
		public static bool operator >(PlcTimerOperand left, PlcTimerOperand right)
		{
			// Swaps the operands and reuses <, so the null guard in < applies to right here.
			return right < left;
		}

		/// <summary>
		/// Gets if the specified operand is 'greater than' or 'equal to' the other.
		/// </summary>
		/// <param name="left">The operand to compare against.</param>
		/// <param name="right">The operand to compare.</param>
		/// <returns>True if the specified operand is 'greater than' or 'equal to' the other.</returns>
		[DebuggerStepThrough]
		public static bool operator >=(PlcTimerOperand left, PlcTimerOperand right)
		{
			// Swaps the operands and reuses <=, so the null guard in <= applies to right here.
			return right <= left;
		}

		/// <summary>
		/// Converts the specified string to a new timer operand.
		/// </summary>
		/// <param name="value">The string to convert.</param>
		/// <returns>A new instance of a timer operand.</returns>
		[DebuggerStepThrough]
		public static implicit operator PlcTimerOperand(string value)
		{
			// Parse may return an operand of any type, so the type is checked before the cast.
			var address = Parse(value);
			if (address.Type != PlcOperandType.Timer)
			{
				// Text naming any other operand type is rejected here, not at the cast.
				throw new FormatException("must be a timer operand");
			}

			// The cast assumes an operand of type Timer is a PlcTimerOperand.
			return (PlcTimerOperand)address;
		}

		/// <summary>
		/// Compares the other operand, returning a value that indicates if one value
		/// is 'less than', 'equal to' or 'greater than' the other.
		/// </summary>
		/// <param name="other">The operand to compare with.</param>
		/// <returns>the comparison result.</returns>
		public override int CompareTo(object other)
		{
			// Any object that is not a timer operand becomes null, so it compares the same as
			// null.
			return CompareTo(other as PlcTimerOperand);
		}

		/// <summary>
		/// Compares the other operand, returning a value that indicates if one value
		/// is 'less than', 'equal to' or 'greater than' the other.
		/// </summary>
		/// <param name="other">The operand to compare with.</param>
		/// <returns>the comparison result.</returns>
		public int CompareTo(PlcTimerOperand other)
		{
			// The cast selects the base overload; without it this method would call itself.
			return base.CompareTo((PlcOperand)other);
		}

		/// <summary>
		/// Gets if the specified operand is 'equal to' the current operand.
		/// </summary>
		/// <param name="other">The operand to compare against.</param>
		/// <returns>True if the operand is 'equal to' the other.</returns>
		public override bool Equals(object other)
		{
			// Any object that is not a timer operand becomes null, so it is handled the same as
			// null.
			return Equals(other as PlcTimerOperand);
		}

		/// <summary>
		/// Gets if the specified operand is 'equal to' the current operand.
		/// </summary>
		/// <param name="other">The operand to compare against.</param>
		/// <returns>True if the operand is 'equal to' the other.</returns>
		public bool Equals(PlcTimerOperand other)
		{
			// Equality is defined by the comparison so that Equals and CompareTo always agree.
			return CompareTo(other) == 0;
		}

		/// <summary>
		/// Gets the hash code for an instance of this class.
		/// </summary>
		/// <returns>the hash code identifying an instance of this class.</returns>
		public override int GetHashCode()
		{
			// This type adds no state of its own, so the base hash is kept.
			return base.GetHashCode();
		}

		/// <summary>
		/// Serializes a plc timer operand.
		/// </summary>
		/// <param name="info">serialization info.</param>
		/// <param name="context">serialization context.</param>
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context)
		{
			// Nothing is added beyond the base data, which is all the protected constructor reads
			// back.
			base.GetObjectData(info, context);
		}

		/// <summary>
		/// Creates a new PLC timer word address to the specified byte.
		/// </summary>
		/// <param name="byteNumber">the byte number to address.</param>
		/// <returns>the new PLC timer word address.</returns>
		public PlcWordAddress Word(int byteNumber)
		{
			// The byte number is passed on unchecked.
			return new PlcWordAddress(this, byteNumber);
		}
	}
}
