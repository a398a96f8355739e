/*
 * Defines an operand type for Tile8bit operands. Its equality, ordering and hashing all rest on
 * the base PlcOperand comparison and hash. Operands come from the default constructor, from
 * deserialization, or from an implicit conversion that parses text and rejects any other operand
 * type. AtBitOffset then turns an operand into a PlcWordAddress.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;

using PlcOperand = WelveTia.Advanced.PlcOperand;

namespace PlcAccess {
	[Serializable]
	sealed class ValueOperand: PlcOperand,System.IEquatable<ValueOperand>, System.IComparable<ValueOperand> {
		[System.Diagnostics.DebuggerStepThrough]
		internal ValueOperand(): base(OperandType.Tile8bit){}
		
		[System.Diagnostics.DebuggerStepThrough]
		protected ValueOperand(SerializationInfo info, StreamingContext context): base(info, context) {}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <(ValueOperand left, ValueOperand right) {
			// Only the left operand goes through Guard2 here; the right operand is passed to
			// CompareTo as is.
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) < 0;
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <=(ValueOperand left, ValueOperand right) {
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) <= 0;
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator !=(ValueOperand left, ValueOperand right) {
			return !(left == right);
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator ==(ValueOperand left, ValueOperand right) {
			// Two null references are equal, and a null left with a non-null right is not; a
			// non-null left defers to Equals, which goes through CompareTo.
			if ((object) left == null) {
				return (object) right == null;
			}
			return left.Equals(right);
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >(ValueOperand left, ValueOperand right) {
			// Because the operands are swapped, the Guard2 check inside operator < applies to
			// right rather than left for this operator.
			return right < left;
		}

		
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >=(ValueOperand left, ValueOperand right) {
			return right <= left;
		}
		
		[System.Diagnostics.DebuggerStepThrough]
		public static implicit operator ValueOperand(string value)
		{var parsed = PlcOperand.Parse(value);
			// Parse accepts text for any operand type, so text for an operand of another
			// OperandType parses successfully but throws FormatException here.
			if (parsed.Type != OperandType.Tile8bit) {
				throw new FormatException(StringResources.GetString(-1445216826));
			}
			return (ValueOperand) parsed;
		}
		public override int CompareTo(object other) {
			{
				// The as cast turns any object that is not a ValueOperand into null before the
				// typed comparison runs.
				return CompareTo(other as ValueOperand);
			}
		}
		public int CompareTo(ValueOperand other) {
			return base.CompareTo((PlcOperand) other);
		}
		public override bool Equals(object other) {
			{
				return Equals(other as ValueOperand);
			}
		}
		public bool Equals(ValueOperand other) {
			return CompareTo(other) == 0;
		}

		public override int GetHashCode() {
			// Uses the base hash, just as equality uses the base comparison, so both rest on
			// PlcOperand.
			return base.GetHashCode();
		}
		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
		}
		
		
		
		/// <summary>
		/// Combines this operand and the given bit offset into a PlcWordAddress; the offset is not
		/// checked here.
		/// </summary>
		public PlcWordAddress AtBitOffset(int bitOffset) {
			return new PlcWordAddress(this, bitOffset);
		}
	}}
