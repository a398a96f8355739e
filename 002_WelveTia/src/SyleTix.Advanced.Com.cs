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

internal static class StringResources
{
	public static string GetFirstText()
	{
		return StringTable.GetString(1156718988);
	}

	public static string GetSecondText()
	{
		return StringTable.GetString(1156735453);
	}
}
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
/// A 32-bit integer variable; every constructor ends in the base with an IntVariable type, an
/// optional name and an initial value of 0 unless given.
/// </summary>
internal sealed class Int32Variable : TypedVariable2<int>
{
	public Int32Variable(PlcValue2 value)
		: this(value, 0)
	{
	}

	public Int32Variable(IntVariable type)
		: this(type, 0)
	{
	}

	public Int32Variable(PlcValue2 value, int initialValue)
		: this(IntVariable.Create5(value), initialValue)
	{
	}

	public Int32Variable(IntVariable type, int initialValue)
		: base(type, initialValue)
	{
	}

	public Int32Variable(PlcValue2 value, TrimmedName name)
		: this(value, name, 0)
	{
	}

	public Int32Variable(IntVariable type, TrimmedName name)
		: this(type, name, 0)
	{
	}

	public Int32Variable(PlcValue2 value, TrimmedName name, int initialValue)
		: this(IntVariable.Create5(value), name, initialValue)
	{
	}

	public Int32Variable(IntVariable type, TrimmedName name, int initialValue)
		: base(type, name, initialValue)
	{
	}

	protected override int ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection)
	{
		// The value read is handed to AttachConnection, and the method returns the value
		// GetInitialValue gives afterwards.
		AttachConnection(connection.ReadInt32((IntVariable)Type));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		// Builds a variable of the same kind at another address, keeping this one's name and
		// current value.
		return new Int32Variable((PlcValue2)address, Name, GetInitialValue());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, int value)
	{
		// The device write comes first, so AttachConnection is reached only if WriteInt32 does not
		// throw.
		connection.WriteInt32((IntVariable)Type, value);
		AttachConnection(value);
	}
}
/// <summary>
/// Keyed by each record's Name; KeyedCollection rejects a second item with a key already present.
/// </summary>
internal sealed class NamedItemCollection : KeyedCollection<TrimmedName, DynamicRecord>
{
	public NamedItemCollection()
	{
	}

	protected override TrimmedName GetKeyForItem(DynamicRecord item)
	{
		ArgumentGuard.ValidateNotNull(item, StringTable.GetString(1156722680), false);
		return item.Name;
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
/// <summary>
/// An array of 64-bit integers whose length comes from the type, from length, or from the number of
/// values given.
/// </summary>
internal sealed class Int64Array : PlcArrayTag<long, Int64Value>
{
	public Int64Array(Int64ArrayTag type)
		: base(type)
	{
	}

	public Int64Array(PlcValue2 value, int length)
		: this(Int64ArrayTag.Create57(value, length))
	{
	}

	public Int64Array(PlcValue2 value, params long[] values)
		: this(Int64ArrayTag.Create57(value, values.Length), values)
	{
	}

	public Int64Array(Int64ArrayTag type, params long[] values)
		: base(type, values)
	{
	}

	public Int64Array(PlcValue2 value, TrimmedName name, int length)
		: base(Int64ArrayTag.Create57(value, length), name)
	{
	}

	public Int64Array(PlcValue2 value, TrimmedName name, params long[] values)
		: base(Int64ArrayTag.Create57(value, values.Length), name, values)
	{
	}

	public Int64Array(Int64ArrayTag type, TrimmedName name, params long[] values)
		: base(type, name, values)
	{
	}

	protected override Int64Value CreateItem(int index)
	{
		DeviceVariable type = (DeviceVariable)Type.GetElement(index);
		// Each element is named by formatting the array's Name and the index with the table
		// string, and starts with the array's current value at that index.
		string name = string.Format(StringTable.GetString(1156722661), Name, index);
		long value = this[index];
		return new Int64Value(type, (TrimmedName)name, value);
	}

	protected override long[] ReadFromDevice(Welrator.Advanced.PlcDeviceConnection connection)
	{
		long[] array = connection.ReadInt64((Int64ArrayTag)Type);
		long[] array2 = GetInitialValue();
		// Copies only the shorter length: if the device returns 5 values into a 4-element array,
		// the first 4 are kept; with 3 values the last element stays as it was.
		Array.Copy(array, array2, Math.Min(array.Length, array2.Length));
		return GetInitialValue();
	}

	protected override IPlcVariable CreateView(PlcAddress2 address)
	{
		// The view has the same name and element count, but no values are copied into it.
		return new Int64Array((PlcValue2)address, Name, GetCount());
	}

	protected override void WriteToDevice(Welrator.Advanced.PlcDeviceConnection connection, long[] values)
	{
		// The local copy is updated only after WriteInt64 returns, so a failed write leaves it
		// unchanged.
		connection.WriteInt64((Int64ArrayTag)Type, values);
		long[] array = GetInitialValue();
		Array.Copy(values, array, Math.Min(values.Length, array.Length));
	}
}
/// <summary>
/// A date-time tag type with one lazily created shared instance and a fixed default value.
/// </summary>
internal sealed class DateTimeTag2 : PlcValueType
{
	public static readonly DateTime MaxDateTime = new DateTime(2089, 12, 31, 23, 59, 59, 999);

	public static readonly DateTime Epoch = new DateTime(1990, 1, 1, 0, 0, 0, 0);

	private static DateTimeTag2 instance;

	private static object syncRoot = new object();

	internal DateTimeTag2(TagDescriptor descriptor)
		: base(descriptor)
	{
	}

	public static DateTimeTag2 GetInstance()
	{
		// The lock makes concurrent first calls create one instance; it is never replaced after
		// that.
		lock (syncRoot)
		{
			if (instance is null)
			{
				instance = (DateTimeTag2)PlcTag.Create(PlcDataType.DateTime, typeof(DateTime));
			}
		}
		return instance;
	}

	[SpecialName]
	public override object CreateInstance()
	{
		// A new value of this type starts at Epoch.
		return Epoch;
	}

	public static DateTimeTag2 Create30(PlcValue2 value)
	{
		return (DateTimeTag2)PlcTag.Create(PlcDataType.DateTime, typeof(DateTime), value);
	}

	public static DateTimeTag2 Create29(PlcValue2 value, TrimmedName name)
	{
		return (DateTimeTag2)PlcTag.Create(PlcDataType.DateTime, typeof(DateTime), value, name);
	}

	public override ITyped GetTypeInfo()
	{
		// Returns a new wrapper on each call, bound to this tag type.
		return new DateTimeVariable2(this);
	}
}
