/*
 * Supplies support types for controller access (the timer-driven worker and the channel buffers
 * stand in PeriodicWorker.cs and NetworkChannelBase.cs, the raw-size codes in RawTypeConverter.cs). A batch scope holds a connection's lock
 * while its tags are grouped. The rest are typed tags and block addresses (the LWORD address stands in LWordTag.cs).
 * DeviceBatch (the batch scope) stands in DeviceBatch.cs, ServiceLocator in ServiceLocator.cs.
 */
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

internal static class Accessors
{
	/// <summary>
	/// Wraps an optional getter and setter for a value; default instances hold neither.
	/// </summary>
	public struct Accessor<T0>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<T0> getter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Action<T0> setter;

		internal Accessor(Func<T0> getter, Action<T0> setter)
		{
			this.getter = getter;
			this.setter = setter;
		}

		public readonly Func<T0> GetGetter()
		{
			return getter;
		}

		public bool IsGetOnly()
		{
			// True only when a getter exists and there is no setter; with both delegates null it
			// is false.
			return GetGetter() != null && GetSetter() == null;
		}

		public readonly Action<T0> GetSetter()
		{
			return setter;
		}

		public T0 Read()
		{
			// Calls the getter directly; on an accessor without a getter this throws
			// NullReferenceException.
			return GetGetter()();
		}

		public void Write(T0 value)
		{
			GetSetter()(value);
		}
	}

	/// <summary>
	/// Same as Accessor, but each call gets the target object to read from or write to.
	/// </summary>
	public struct Accessor2<T0, T1>
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Func<T0, T1> getter;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Action<T0, T1> setter;

		internal Accessor2(Func<T0, T1> getter, Action<T0, T1> setter)
		{
			this.getter = getter;
			this.setter = setter;
		}

		public readonly Func<T0, T1> GetGetter()
		{
			return getter;
		}

		public bool IsGetOnly()
		{
			return GetGetter() != null && GetSetter() == null;
		}

		public readonly Action<T0, T1> GetSetter()
		{
			return setter;
		}

		public T1 Read(T0 target)
		{
			return GetGetter()(target);
		}

		public void Write(T0 target, T1 value)
		{
			GetSetter()(target, value);
		}
	}
}
/// <summary>
/// A block address of the default BlockKind, with helpers that build tags of each width at an
/// offset in it.
/// </summary>
[Serializable]
internal sealed class BitAddress : BlockAddress, IEquatable<BitAddress>, IComparable<BitAddress>
{
	[DebuggerStepThrough]
	internal BitAddress()
		: base(default(BlockKind))
	{
	}

	[DebuggerStepThrough]
	protected BitAddress(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}

	[DebuggerStepThrough]
	public static bool operator <(BitAddress left, BitAddress right)
	{
		ArgumentGuard.ValidateNotNull(left, StringTable.GetString(1156721094), false);
		return left.CompareTo(right) < 0;
	}

	[DebuggerStepThrough]
	public static bool operator <=(BitAddress left, BitAddress right)
	{
		ArgumentGuard.ValidateNotNull(left, StringTable.GetString(1156721094), false);
		return left.CompareTo(right) <= 0;
	}

	[DebuggerStepThrough]
	public static bool operator !=(BitAddress left, BitAddress right)
	{
		return !(left == right);
	}

	[DebuggerStepThrough]
	public static bool operator ==(BitAddress left, BitAddress right)
	{
		if (left is null)
		{
			return right is null;
		}
		return left.Equals(right);
	}

	[DebuggerStepThrough]
	public static bool operator >(BitAddress left, BitAddress right)
	{
		return right < left;
	}

	[DebuggerStepThrough]
	public static bool operator >=(BitAddress left, BitAddress right)
	{
		return right <= left;
	}

	[DebuggerStepThrough]
	public static implicit operator BitAddress(string text)
	{
		BlockAddress address = BlockAddress.Parse(text);
		// Only addresses whose kind is 0, the same default the internal constructor uses, convert
		// to BitAddress; others throw FormatException.
		if (address.GetKind() != 0)
		{
			throw new FormatException(StringTable.GetString(1156724621));
		}
		return (BitAddress)address;
	}

	public override int CompareTo(object obj)
	{
		return CompareTo(obj as BitAddress);
	}

	public int CompareTo(BitAddress other)
	{
		return base.CompareTo(other);
	}

	public override bool Equals(object obj)
	{
		return Equals(obj as BitAddress);
	}

	public bool Equals(BitAddress other)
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

	public PlcByte2 GetByteAt(int offset)
	{
		// Creates a new tag each call; the offset is passed on unchecked.
		return new PlcByte2(this, offset);
	}

	public WordTag GetWordAt(int offset)
	{
		return new WordTag(this, offset);
	}

	public DWordValue GetDWordAt(int offset)
	{
		return new DWordValue(this, offset);
	}

	public LWordTag GetLWordAt(int offset)
	{
		return new LWordTag(this, offset);
	}
}
/// <summary>
/// Pairs a typed owner with a status descriptor; both are required and are set only in the
/// constructor.
/// </summary>
internal abstract class MemberBinding
{
	private ITyped owner;

	private OperationStatus descriptor;

	protected MemberBinding(ITyped owner, OperationStatus descriptor)
	{
		ArgumentGuard.ValidateNotNull(owner, StringTable.GetString(1156722857), false);
		ArgumentGuard.ValidateNotNull(descriptor, StringTable.GetString(1156722772), false);
		this.owner = owner;
		this.descriptor = descriptor;
	}

	public ITyped GetOwner()
	{
		return owner;
	}

	public OperationStatus GetDescriptor()
	{
		return descriptor;
	}
}
