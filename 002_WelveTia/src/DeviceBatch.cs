/*
 * A batch scope: DeviceBatch takes the connection monitor in its constructor and keeps it until
 * Dispose, so both must run on the same thread. (Moved out of SyleTix.Advanced.Com.cs.)
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using Welrator.Advanced;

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
