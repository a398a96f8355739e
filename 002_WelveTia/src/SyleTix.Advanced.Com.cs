/*
 * Supplies support types for controller access (the timer-driven worker and the channel buffers
 * stand in PeriodicWorker.cs and NetworkChannelBase.cs, the raw-size codes in RawTypeConverter.cs). A batch scope holds a connection's lock
 * while its tags are grouped. The rest are typed tags and block addresses (the LWORD address stands in LWordTag.cs).
 * DeviceBatch takes the connection monitor in its constructor and keeps it until Dispose, so both
 * must run on the same thread.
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
internal sealed class ServiceLocator
{
	/// <summary>
	/// Created once when the type initializes and then shared by all callers.
	/// </summary>
	private static readonly ArgumentTag defaultService = new ServiceImplementation();

	public static ArgumentTag GetDefaultService()
	{
		return defaultService;
	}
}
/// <summary>
/// Groups initialization of a set of tags and holds the connection monitor from construction until
/// Dispose.
/// </summary>
internal sealed class DeviceBatch : IDisposable
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private TagSet tagSet;

	public DeviceBatch(PlcDeviceConnection connection)
		: this(new TagSet(connection))
	{
	}

	public DeviceBatch(PlcDeviceConnection connection, IEnumerable<ScopeNode> scopes)
		: this(new TagSet(connection, scopes))
	{
	}

	public DeviceBatch(PlcDeviceConnection connection, params ScopeNode[] scopes)
		: this(new TagSet(connection, scopes))
	{
	}

	public DeviceBatch(PlcDeviceConnection connection, IEnumerable<PlcTag> tags)
		: this(new TagSet(connection, tags))
	{
	}

	public DeviceBatch(PlcDeviceConnection connection, params PlcTag[] tags)
		: this(new TagSet(connection, tags))
	{
	}

	public DeviceBatch(PlcDeviceConnection connection, IEnumerable<IPlcVariable> variables)
		: this(new TagSet(connection, variables))
	{
	}

	public DeviceBatch(PlcDeviceConnection connection, params IPlcVariable[] variables)
		: this(new TagSet(connection, variables))
	{
	}

	private DeviceBatch(TagSet tagSet)
	{
		ArgumentGuard.ValidateNotNull(tagSet, StringTable.GetString(1156723915), false);
		this.tagSet = tagSet;
		// The monitor is taken before BeginBatch and kept after the constructor returns; Dispose
		// releases it.
		Monitor.Enter(this.tagSet.GetConnection().SyncRoot);
		try
		{
			BeginBatch();
		}
		catch
		{
			// If any BeginInit throws, the lock is released here, and the null tagSet turns a
			// later Dispose or finalizer run into a no-op.
			Monitor.Exit(this.tagSet.GetConnection().SyncRoot);
			this.tagSet = null;
			throw;
		}
	}

	~DeviceBatch()
	{
		DisposeCore(disposing: false);
	}

	public void Dispose()
	{
		DisposeCore(disposing: true);
		GC.SuppressFinalize(this);
	}

	protected void DisposeCore(bool disposing)
	{
		// The finalizer passes false and does nothing, since a monitor cannot be released from the
		// finalizer thread.
		if (!disposing || tagSet == null)
		{
			return;
		}
		try
		{
			EndBatch();
		}
		finally
		{
			// In finally, so the lock is released even when EndBatch throws on a failed status.
			Monitor.Exit(tagSet.GetConnection().SyncRoot);
			// The elements are copied before tagSet is cleared; clearing it makes a second Dispose
			// return early.
			IPlcVariable[] array = tagSet.GetElements().ToArray();
			tagSet = null;
			ActionHelper.InvokeAll(array);
		}
	}

	private void BeginBatch()
	{
		foreach (ISupportInitialize item in tagSet.GetStatusIterator())
		{
			item.BeginInit();
		}
	}

	/// <summary>
	/// Ends initialization first, then checks statuses in this order: scope descendants, each tag's
	/// status on the connection, the variables, and the connection itself. The first failure throws
	/// and stops the rest.
	/// </summary>
	private void EndBatch()
	{
		foreach (ISupportInitialize item in tagSet.GetStatusIterator())
		{
			item.EndInit();
		}
		foreach (ScopeNode scope in tagSet.GetItems())
		{
			foreach (ScopeNode descendant in scope.EnumerateDescendants())
			{
				PlcConnectionEvents.ThrowIfFailed((IHasStatus)descendant);
			}
		}
		Welrator.Advanced.PlcDeviceConnection plcDeviceConnection = tagSet.GetConnection();
		foreach (PlcTag tag in tagSet.GetAddresses())
		{
			PlcConnectionEvents.ThrowIfFailed((IHasStatus)plcDeviceConnection.GetStatus(tag));
		}
		foreach (IPlcVariable variable in tagSet.GetElements())
		{
			PlcConnectionEvents.ThrowIfFailed((IHasStatus)variable);
		}
		PlcConnectionEvents.ThrowIfFailed((IHasStatus)plcDeviceConnection);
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
