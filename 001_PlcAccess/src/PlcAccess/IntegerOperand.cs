/*
 * Holds an integer operand that can be ordered, compared for equality, parsed from text and
 * serialized. Every ordering and equality path ends in the base type's CompareTo. != negates ==,
 * and > and >= swap their arguments onto < and <=.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;
using PlcAccess;

namespace PlcAccess
{
	[Serializable]
	sealed class IntegerOperand : WelveTia.Advanced.PlcOperand, IEquatable<IntegerOperand>, IComparable<IntegerOperand>
	{
		[System.Diagnostics.DebuggerStepThrough]
		internal IntegerOperand(int number)
			: base(OperandType.Integer, number)
		{
		}
		/// <summary>
		/// The serialization formatter uses this constructor when deserializing, and the base
		/// constructor restores the state.
		/// </summary>
		[System.Diagnostics.DebuggerStepThrough]
		IntegerOperand(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <(IntegerOperand left, IntegerOperand right)
		{
			// Only the left side is checked, so > and >=, which swap their arguments, need a
			// non-null right side.
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) < 0;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator <=(IntegerOperand left, IntegerOperand right)
		{
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) <= 0;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator !=(IntegerOperand left, IntegerOperand right)
		{
			return !(left == right);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator ==(IntegerOperand left, IntegerOperand right)
		{
			// The object cast compares references, so the overloaded == is not called again. Two
			// nulls are equal, and a null left with a non-null right is not.
			if ((object)left == null)
			{
				return (object)right == null;
			}
			return left.Equals(right);
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >(IntegerOperand left, IntegerOperand right)
		{
			return right < left;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static bool operator >=(IntegerOperand left, IntegerOperand right)
		{
			return right <= left;
		}
		[System.Diagnostics.DebuggerStepThrough]
		public static implicit operator IntegerOperand(string text)
		{
			WelveTia.Advanced.PlcOperand operand = WelveTia.Advanced.PlcOperand.Parse(text);

			// Text that parses to any other operand type is rejected with a FormatException rather
			// than failing in the cast below.
			if (operand.Type != OperandType.Integer)
			{
				throw new FormatException(StringResources.GetString(-1445216760));
			}
			return (IntegerOperand)operand;
		}

		public override int CompareTo(object obj)
		{
			// An object that is not an IntegerOperand reaches the base comparison as null.
			return CompareTo(obj as IntegerOperand);
		}
		public int CompareTo(IntegerOperand other)
		{
			return base.CompareTo((WelveTia.Advanced.PlcOperand)other);
		}
		public override bool Equals(object obj)
		{
			return Equals(obj as IntegerOperand);
		}
		public bool Equals(IntegerOperand other)
		{
			// Equality is defined by comparison, so Equals always agrees with the ordering
			// operators.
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
	}
}
