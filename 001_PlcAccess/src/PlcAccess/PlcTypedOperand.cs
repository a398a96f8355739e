/*
 * An operand whose type is always DataBlock, set by the base constructor. Ordering, equality and
 * hashing all come from the base comparison, with only a type check added. A string converts to it
 * only when it parses as a data-block operand. WithIndex builds a word address from it.
 */
using System;
using System.Diagnostics;
using System.Security.Permissions;
using WelveTia.Advanced;
using System.Runtime.Serialization;
namespace PlcAccess
{
	[Serializable]
	internal sealed class PlcTypedOperand : PlcOperand, IEquatable<PlcTypedOperand>, IComparable<PlcTypedOperand>
	{
		[DebuggerStepThrough]
		internal PlcTypedOperand() : base(OperandType.DataBlock)
		{
		}
		[DebuggerStepThrough]
		protected PlcTypedOperand(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
		[DebuggerStepThrough]
		public static bool operator <(PlcTypedOperand left, PlcTypedOperand right)
		{
			// Only the left operand goes through Guard2.EnsureNotNull, and a null right operand is
			// passed on to CompareTo.
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) < 0;
		}
		[DebuggerStepThrough]
		public static bool operator <=(PlcTypedOperand left, PlcTypedOperand right)
		{
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) <= 0;
		}
		[DebuggerStepThrough]
		public static bool operator !=(PlcTypedOperand left, PlcTypedOperand right)
		{
			return !(left == right);
		}
		[DebuggerStepThrough]
		public static bool operator ==(PlcTypedOperand left, PlcTypedOperand right)
		{
			// Two nulls are equal, and a null left with a non-null right is not.
			if ((object)left == null)
			{
				return (object)right == null;
			}
			return left.Equals(right);
		}
		[DebuggerStepThrough]
		public static bool operator >(PlcTypedOperand left, PlcTypedOperand right)
		{
			// The > and >= operators swap their operands, so here the guard applies to the
			// right-hand value.
			return right < left;
		}
		[DebuggerStepThrough]
		public static bool operator >=(PlcTypedOperand left, PlcTypedOperand right)
		{
			return right <= left;
		}
		[DebuggerStepThrough]
		public static implicit operator PlcTypedOperand(string value)
		{
			PlcOperand plcOperand = PlcOperand.Parse(value);
			bool flag = plcOperand.Type != OperandType.DataBlock;
			if (flag)
			{
				// A string that parses to any other operand type is rejected before the cast.
				throw new FormatException(StringResources.GetString(-1445220503));
			}
			return (PlcTypedOperand)plcOperand;
		}
		public override int CompareTo(object obj)
		{
			// A non-PlcTypedOperand argument becomes null before it reaches the typed comparison.
			return this.CompareTo(obj as PlcTypedOperand);
		}
		public int CompareTo(PlcTypedOperand other)
		{
			return base.CompareTo(other);
		}
		public override bool Equals(object obj)
		{
			return this.Equals(obj as PlcTypedOperand);
		}
		public bool Equals(PlcTypedOperand other)
		{
			// Equality means comparing equal, so it always agrees with the ordering operators.
			return this.CompareTo(other) == 0;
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
		public PlcWordAddress WithIndex(int index)
		{
			return new PlcWordAddress(this, index);
		}
	}
}
