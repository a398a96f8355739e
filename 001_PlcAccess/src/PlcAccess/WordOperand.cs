/*
 * Word-typed operand with value semantics: equality, ordering and hashing all defer to the base
 * operand's comparison and hash. A string converts implicitly by parsing it, and any result that
 * is not of the word type is rejected. Four helpers pair this operand with an address number to
 * build the matching address objects, and serialization relies on the base's data and constructor.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System.Security.Permissions;
using WelveTia.Advanced;

namespace PlcAccess
{
	[Serializable]
	internal sealed class WordOperand : WelveTia.Advanced.PlcOperand, IEquatable<WordOperand>, IComparable<WordOperand>
	{
		[DebuggerStepThrough]
		internal WordOperand()
			: base(OperandType.Word)
		{
		}

		/// <summary>
		/// This constructor is needed for ISerializable deserialization, and all state is restored
		/// by the base.
		/// </summary>
		[DebuggerStepThrough]
		private WordOperand(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		[DebuggerStepThrough]
		public static bool operator <(WordOperand left, WordOperand right)
		{
			// Only left is checked; a null right is passed on to CompareTo.
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) < 0;
		}

		[DebuggerStepThrough]
		public static bool operator <=(WordOperand left, WordOperand right)
		{
			Guard2.EnsureNotNull(left, StringResources.GetString(-1445219751), false);
			return left.CompareTo(right) <= 0;
		}

		[DebuggerStepThrough]
		public static bool operator !=(WordOperand left, WordOperand right)
		{
			return !(left == right);
		}

		[DebuggerStepThrough]
		public static bool operator ==(WordOperand left, WordOperand right)
		{
			// Two nulls are equal and a null never equals a non-null operand; otherwise Equals
			// decides, which means CompareTo returning 0.
			if ((object)left == null)
			{
				return (object)right == null;
			}
			return left.Equals(right);
		}

		[DebuggerStepThrough]
		public static bool operator >(WordOperand left, WordOperand right)
		{
			// This operator works by swapping the operands, so here it is right that must not be
			// null.
			return right < left;
		}

		[DebuggerStepThrough]
		public static bool operator >=(WordOperand left, WordOperand right)
		{
			return right <= left;
		}

		[DebuggerStepThrough]
		public static implicit operator WordOperand(string value)
		{
			WelveTia.Advanced.PlcOperand plcOperand = WelveTia.Advanced.PlcOperand.Parse(value);
			// Text whose parsed type is not Word throws FormatException here, before the cast to
			// WordOperand is attempted.
			if (plcOperand.Type != OperandType.Word)
			{
				throw new FormatException(StringResources.GetString(-1445224179));
			}
			return (WordOperand)plcOperand;
		}

		public override int CompareTo(object obj)
		{
			// Objects that are not a WordOperand become null before they reach the typed overload.
			return CompareTo(obj as WordOperand);
		}

		public int CompareTo(WordOperand other)
		{
			return base.CompareTo((WelveTia.Advanced.PlcOperand)other);
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as WordOperand);
		}

		public bool Equals(WordOperand other)
		{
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

		public ByteAddress OfBit(int address)
		{
			return new ByteAddress(this, address);
		}

		public PlcWordAddress OfByte(int address)
		{
			return new PlcWordAddress(this, address);
		}

		public PlcDWordAddress OfWord(int address)
		{
			return new PlcDWordAddress(this, address);
		}

		public LWordAddress OfDWord(int address)
		{
			return new LWordAddress(this, address);
		}
	}
}
