/*
 * Keeps device values in memory in a dictionary keyed by address, and no real device traffic
 * happens here. ConnectCore creates the dictionary, disposing drops it, and IsOnline reports
 * whether it exists. Every open, close, connect, read and write goes through Execute, which takes
 * the sync lock and wraps the outcome in an OperationStatus. Each read or write builds a small
 * reader or setter object that holds the key and value, and passes its Fetch or Apply method to
 * Execute as the action. Open, close and connect use delegates cached in static fields of
 * DelegateCache the first time they are needed.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Welrator.Advanced;
using Welrator.Advanced.WelratorS7;

internal sealed partial class CachedDeviceSession : PlcConnectionBase
{
	public CachedDeviceSession(MemoryDeviceConnection connection) : base(connection)
	{
		// The hash is recorded only for NetworkPlcDevice instances; for any other device
		// deviceHash stays 0.
		NetworkPlcDevice device = connection.Device as NetworkPlcDevice;
		if (device != null)
		{
			this.deviceHash = device.GetHashCode();
		}
	}

	[global::System.Runtime.CompilerServices.SpecialName]
	public override bool IsOnline()
	{
		this.ThrowIfDisposed();
		// Being online means only that the value dictionary exists: ConnectCore creates it and
		// disposing sets it to null.
		return this.values != null;
	}

	protected override OperationStatus OpenCore()
	{
		// The delegate is built on first use and stored in the static field, so later opens reuse
		// the same instance.
		return this.Execute(DelegateCache.CachedReadDelegate ?? (DelegateCache.CachedReadDelegate = new Func<Dictionary<PlcAddress2, object>, ErrorCode2>(DelegateCache.Instance.OpenStore)));
	}

	protected override OperationStatus CloseCore()
	{
		return this.Execute(DelegateCache.CachedWriteDelegate ?? (DelegateCache.CachedWriteDelegate = new Func<Dictionary<PlcAddress2, object>, ErrorCode2>(DelegateCache.Instance.CloseStore)));
	}

	protected override void DisposeCore(bool disposing)
	{
		base.DisposeCore(disposing);
		if (disposing)
		{
			// With the store gone, IsOnline returns false and any later Execute reports
			// NotConnected without running its action.
			this.values = null;
		}
	}

	/// <summary>
	/// A connection matches only when the base check passes and its device is a NetworkPlcDevice
	/// whose hash code equals the one taken in the constructor; any other device type never
	/// matches.
	/// </summary>
	protected override bool IsMatchingConnection(Welrator.Advanced.PlcDeviceConnection connection)
	{
		if (base.IsMatchingConnection(connection))
		{
			NetworkPlcDevice device = connection.Device as NetworkPlcDevice;
			if (device != null)
			{
				return this.deviceHash == device.GetHashCode();
			}
		}
		return false;
	}

	protected override OperationStatus ConnectCore()
	{
		// An existing dictionary is kept, so values written before a reconnect are still readable
		// after it.
		if (this.values == null)
		{
			this.values = new Dictionary<PlcAddress2, object>();
		}
		return this.Execute(DelegateCache.CachedSetDelegate ?? (DelegateCache.CachedSetDelegate = new Func<Dictionary<PlcAddress2, object>, ErrorCode2>(DelegateCache.Instance.ConnectStore)));
	}

	/// <summary>
	/// The action runs under GetSyncLock, so store access is serialized for this session. A null
	/// store yields NotConnected without calling the action. Any exception becomes NotConnected
	/// with the exception attached. The error code is always reported as 0, and the finally block
	/// always fills the status, even when the action throws.
	/// </summary>
	private OperationStatus Execute(Func<Dictionary<PlcAddress2, object>, ErrorCode2> action)
	{
		OperationStatus status = new OperationStatus();
		ErrorCode2 result = ErrorCode2.Success;
		int errorCode = 0;
		Exception error = null;
		try
		{
			lock (this.GetSyncLock())
			{
				if (this.values == null)
				{
					result = ErrorCode2.NotConnected;
				}
				else
				{
					result = action(this.values);
				}
				// Completed is folded into Success, so callers only need to test for Success.
				if (result == ErrorCode2.Completed)
				{
					result = ErrorCode2.Success;
				}
			}
		}
		catch (Exception ex)
		{
			result = ErrorCode2.NotConnected;
			error = ex;
		}
		finally
		{
			status.SetResult(result);
			status.SetErrorCode(errorCode);
			status.SetException(error);
		}
		return status;
	}

	internal OperationStatus ReadArray<T>(PlcAddress2 address, int length, out T[] result)
	{
		ArrayValueReader<T> reader = new ArrayValueReader<T>();
		reader.Key = address;
		this.ThrowIfDisposed();
		reader.Value = null;
		OperationStatus status = this.Execute(new Func<Dictionary<PlcAddress2, object>, ErrorCode2>(reader.Fetch));
		// A missing key, or a stored value that is not a T[], gives a new zero-filled array of the
		// requested length; for example, length 4 of int gives {0,0,0,0}, and the status is still
		// Success.
		result = reader.Value as T[] ?? new T[length];
		return status;
	}

	internal OperationStatus ReadObject<T>(PlcAddress2 address, out T result, T defaultValue) where T : class
	{
		ObjectValueReader<T> reader = new ObjectValueReader<T>();
		reader.Key = address;
		this.ThrowIfDisposed();
		reader.Value = null;
		OperationStatus status = this.Execute(new Func<Dictionary<PlcAddress2, object>, ErrorCode2>(reader.Fetch));
		// A missing key, or a value of another type, falls back to defaultValue while the status
		// stays Success.
		T value = reader.Value as T;
		if (value == null)
		{
			value = defaultValue;
		}
		result = value;
		return status;
	}

	internal OperationStatus WriteArray<T>(PlcAddress2 address, T[] values)
	{
		ArrayValueSetter<T> setter = new ArrayValueSetter<T>();
		setter.Key = address;
		// The caller's array reference is stored as is, so later changes the caller makes to that
		// array are seen by later reads.
		setter.Values = values;
		this.ThrowIfDisposed();
		return this.Execute(new Func<Dictionary<PlcAddress2, object>, ErrorCode2>(setter.Apply));
	}

	internal OperationStatus WriteValue<T>(PlcAddress2 address, T value)
	{
		ValueSetter<T> setter = new ValueSetter<T>();
		setter.Key = address;
		setter.Value = value;
		this.ThrowIfDisposed();
		return this.Execute(new Func<Dictionary<PlcAddress2, object>, ErrorCode2>(setter.Apply));
	}

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private int deviceHash;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private Dictionary<PlcAddress2, object> values;

	private sealed class ArrayValueSetter<T0>
	{
		public ArrayValueSetter()
		{
		}

		/// <summary>
		/// Inserts the key or replaces its value, and always reports Success.
		/// </summary>
		internal ErrorCode2 Apply(Dictionary<PlcAddress2, object> store)
		{
			if (store.ContainsKey(this.Key))
			{
				store[this.Key] = this.Values;
			}
			else
			{
				store.Add(this.Key, this.Values);
			}
			return ErrorCode2.Success;
		}

		public PlcAddress2 Key;

		public T0[] Values;
	}

	private sealed class StructValueReader<T0> where T0 : struct
	{
		public StructValueReader()
		{
		}

		internal ErrorCode2 Fetch(Dictionary<PlcAddress2, object> store)
		{
			// TryGetValue sets Value to null when the key is absent.
			store.TryGetValue(this.Key, out this.Value);
			return ErrorCode2.Success;
		}

		public PlcAddress2 Key;

		public object Value;
	}

	private sealed class ObjectValueReader<T0> where T0 : class
	{
		public ObjectValueReader()
		{
		}

		internal ErrorCode2 Fetch(Dictionary<PlcAddress2, object> store)
		{
			store.TryGetValue(this.Key, out this.Value);
			return ErrorCode2.Success;
		}

		public PlcAddress2 Key;

		public object Value;
	}

	private sealed class ValueSetter<T0>
	{
		public ValueSetter()
		{
		}

		/// <summary>
		/// Replaces the value or adds it, boxing value types into the object dictionary, and always
		/// reports Success.
		/// </summary>
		internal ErrorCode2 Apply(Dictionary<PlcAddress2, object> store)
		{
			if (store.ContainsKey(this.Key))
			{
				store[this.Key] = this.Value;
			}
			else
			{
				store.Add(this.Key, this.Value);
			}
			return ErrorCode2.Success;
		}

		public PlcAddress2 Key;

		public T0 Value;
	}

	[Serializable]
	private sealed partial class DelegateCache
	{
		public DelegateCache()
		{
		}

		public static Func<Dictionary<PlcAddress2, object>, ErrorCode2> CachedReadDelegate;

		public static Func<Dictionary<PlcAddress2, object>, ErrorCode2> CachedWriteDelegate;

		public static Func<Dictionary<PlcAddress2, object>, ErrorCode2> CachedSetDelegate;

		/// <summary>
		/// The shared instance is the target for the three cached open, close and connect
		/// delegates.
		/// </summary>
		public static readonly DelegateCache Instance = new DelegateCache();
	}

	private sealed class ArrayValueReader<T0>
	{
		public ArrayValueReader()
		{
		}

		internal ErrorCode2 Fetch(Dictionary<PlcAddress2, object> store)
		{
			// A missing key leaves Value null, which ReadArray turns into a fresh array.
			store.TryGetValue(this.Key, out this.Value);
			return ErrorCode2.Success;
		}

		public PlcAddress2 Key;

		public object Value;
	}
}
