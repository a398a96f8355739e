/*
 * An operand type whose comparisons, equality and hashing all rest on the base operand's CompareTo
 * and GetHashCode. The > and >= operators reuse < and <= with the arguments swapped, and equality
 * treats two nulls as equal. A string converts implicitly through the base parser. The type also
 * hands out address objects that pair this operand with a number.
 */
namespace PlcAccess {
	using System;
	using System.Diagnostics;
	using System.Runtime.Serialization;
	using System.Security.Permissions;
	using WelveTia.Advanced;
	[Serializable]
	internal sealed class PlcOperandReference : PlcOperand, System.IEquatable<PlcOperandReference>, System.IComparable<PlcOperandReference> {

		[DebuggerStepThrough]
		internal PlcOperandReference()
			: base(OperandType.None) {
		}

		/// <summary>
		/// Used by binary serialization to rebuild an instance; this class adds no fields, so the
		/// base reads everything.
		/// </summary>
		[DebuggerStepThrough]
		PlcOperandReference(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}

		[DebuggerStepThrough]
		public static bool operator <(PlcOperandReference left, PlcOperandReference right) {
			// Only the left operand must be non-null. Because > and >= swap their arguments, for
			// them the right operand must be non-null.
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) < 0;
		}

		[DebuggerStepThrough]
		public static bool operator <=(PlcOperandReference left, PlcOperandReference right) {
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) <= 0;
		}

		[DebuggerStepThrough]
		public static bool operator !=(PlcOperandReference left, PlcOperandReference right) {
			return !(left == right);
		}

		[DebuggerStepThrough]
		public static bool operator ==(PlcOperandReference left, PlcOperandReference right) {
			// The reference checks through object avoid calling this operator again; null equals
			// only null.
			if ((object)left == null) {
				return (object)right == null;
			}
			return left.Equals(right);
		}

		[DebuggerStepThrough]
		public static bool operator >(PlcOperandReference left, PlcOperandReference right) {
			return right < left;
		}

		[DebuggerStepThrough]
		public static bool operator >=(PlcOperandReference left, PlcOperandReference right) {
			return right <= left;
		}

		[DebuggerStepThrough]
		public static implicit operator PlcOperandReference(System.String text) {
			PlcOperand plcOperand = PlcOperand.Parse(text);
			// Parsed text is accepted only when its Type value is 0; anything else raises
			// FormatException.
			if (plcOperand.Type != 0) {
				throw new FormatException(StringResources.GetString(-1445222901));
			}
			return (PlcOperandReference)(object)plcOperand;
		}

		public override int CompareTo(object other) {
			return CompareTo(other as PlcOperandReference);
		}

		public int CompareTo(PlcOperandReference other) {
			return base.CompareTo((PlcOperand)other);
		}

		/// <summary>
		/// An object of another type becomes null through the as cast and is compared as null.
		/// </summary>
		public override bool Equals(object other) {
			return Equals(other as PlcOperandReference);
		}

		public bool Equals(PlcOperandReference other) {
			return CompareTo(other) == 0;
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}

		[SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.SerializationFormatter)]
		public override void GetObjectData(SerializationInfo info, StreamingContext context) {
			base.GetObjectData(info, context);
		}

		public ByteAddress Bit(int number) {
			return new ByteAddress(this, number);
		}

		public PlcWordAddress Byte(int number) {
			return new PlcWordAddress(this, number);
		}

		public PlcDWordAddress Word(int number) {
			return new PlcDWordAddress(this, number);
		}

		public LWordAddress Double(int number) {
			return new LWordAddress(this, number);
		}
	}
}
