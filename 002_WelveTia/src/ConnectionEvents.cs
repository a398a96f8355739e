/*
 * Holds process-wide connection lifecycle events as static delegate fields, plus a status check.
 * Handlers are added and removed through lock-free compare-and-swap loops, so any thread can
 * subscribe without taking a lock. The internal Raise methods read a field once and invoke it with
 * a null sender and freshly built event args. ValidateStatus lets an optional StatusFilter
 * suppress the exception that a non-OK OperationResult status would otherwise throw.
 */
using System;
using System.Diagnostics;
using System.Threading;

internal static class ConnectionEvents
{
	/// <summary>
	/// Carries the connection that an event is about.
	/// </summary>
	public class ConnectionEventArgs : EventArgs
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly Welrator.Advanced.PlcDeviceConnection plcDeviceConnection;

		public ConnectionEventArgs(Welrator.Advanced.PlcDeviceConnection plcDeviceConnection)
		{
			// The connection goes through Guard.NotNull before it is stored. Args are built only
			// when a handler exists, so this check runs only for events that have subscribers.
			Guard.NotNull(plcDeviceConnection, ResourceStrings2.GetString(-1955384347), false);
			this.plcDeviceConnection = plcDeviceConnection;
		}
	}

	/// <summary>
	/// Adds the new and previous ConnectionState for state-change events.
	/// </summary>
	public sealed class ConnectionStateEventArgs : ConnectionEvents.ConnectionEventArgs
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ConnectionState currentState;
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private readonly ConnectionState previousState;

		public ConnectionStateEventArgs(Welrator.Advanced.PlcDeviceConnection plcDeviceConnection, ConnectionState currentState, ConnectionState previousState) : base(plcDeviceConnection)
		{
			this.currentState = currentState;
			this.previousState = previousState;
		}
	}

	/// <summary>
	/// Returning true tells ValidateStatus to skip the status check for that result.
	/// </summary>
	public delegate bool StatusFilter(OperationResult result);

	/// <summary>
	/// A plain static field; ValidateStatus reads it once per call, so a filter swapped during a
	/// call affects only later calls.
	/// </summary>
	private static StatusFilter statusFilter;

	/// <summary>
	/// Each of these fields holds the combined invocation list for one event and is null when
	/// nothing is subscribed. The fields are changed only through Subscribe and Unsubscribe.
	/// </summary>
	private static EventHandler<ConnectionEventArgs> opened;

	private static EventHandler<ConnectionEventArgs> closed;

	private static EventHandler<ConnectionEventArgs> connecting;

	private static EventHandler<ConnectionEventArgs> connected;

	private static EventHandler<ConnectionEventArgs> disconnecting;

	private static EventHandler<ConnectionEventArgs> disconnected;

	private static EventHandler<ConnectionEventArgs> faulted;

	private static EventHandler<ConnectionEventArgs> recovered;

	private static EventHandler<ConnectionEventArgs> reset;

	private static EventHandler<ConnectionStateEventArgs> stateChanged;

	/// <summary>
	/// Reads the list, builds a new combined delegate and publishes it only if the field still
	/// holds the list that was read. If another thread changed it in between, CompareExchange
	/// returns that newer list and the loop retries on it. Example: threads adding A and B at once
	/// both read null. One publishes A; the other's exchange fails, so it rereads A and publishes
	/// A+B, and neither handler is lost.
	/// </summary>
	private static void Subscribe<TEventArgs>(ref EventHandler<TEventArgs> field, EventHandler<TEventArgs> handler) where TEventArgs : EventArgs
	{
		EventHandler<TEventArgs> current = field;
		EventHandler<TEventArgs> previous;
		do
		{
			previous = current;
			EventHandler<TEventArgs> combined = (EventHandler<TEventArgs>)Delegate.Combine(previous, handler);
			current = Interlocked.CompareExchange(ref field, combined, previous);
		}
		while (!ReferenceEquals(current, previous));
	}

	/// <summary>
	/// Same retry loop using Delegate.Remove, which drops the last matching occurrence. Removing a
	/// handler that is not subscribed republishes the same list, and removing the only handler sets
	/// the field to null.
	/// </summary>
	private static void Unsubscribe<TEventArgs>(ref EventHandler<TEventArgs> field, EventHandler<TEventArgs> handler) where TEventArgs : EventArgs
	{
		EventHandler<TEventArgs> current = field;
		EventHandler<TEventArgs> previous;
		do
		{
			previous = current;
			EventHandler<TEventArgs> removed = (EventHandler<TEventArgs>)Delegate.Remove(previous, handler);
			current = Interlocked.CompareExchange(ref field, removed, previous);
		}
		while (!ReferenceEquals(current, previous));
	}

	public static void AddOpened(EventHandler<ConnectionEventArgs> handler)
	{
		Subscribe(ref opened, handler);
	}

	public static void RemoveOpened(EventHandler<ConnectionEventArgs> handler)
	{
		Unsubscribe(ref opened, handler);
	}

	public static void AddClosed(EventHandler<ConnectionEventArgs> handler)
	{
		Subscribe(ref closed, handler);
	}

	public static void RemoveClosed(EventHandler<ConnectionEventArgs> handler)
	{
		Unsubscribe(ref closed, handler);
	}

	public static void AddConnecting(EventHandler<ConnectionEventArgs> handler)
	{
		Subscribe(ref connecting, handler);
	}

	public static void RemoveConnecting(EventHandler<ConnectionEventArgs> handler)
	{
		Unsubscribe(ref connecting, handler);
	}

	public static void AddConnected(EventHandler<ConnectionEventArgs> handler)
	{
		Subscribe(ref connected, handler);
	}

	public static void RemoveConnected(EventHandler<ConnectionEventArgs> handler)
	{
		Unsubscribe(ref connected, handler);
	}

	public static void AddDisconnecting(EventHandler<ConnectionEventArgs> handler)
	{
		Subscribe(ref disconnecting, handler);
	}

	public static void RemoveDisconnecting(EventHandler<ConnectionEventArgs> handler)
	{
		Unsubscribe(ref disconnecting, handler);
	}

	public static void AddDisconnected(EventHandler<ConnectionEventArgs> handler)
	{
		Subscribe(ref disconnected, handler);
	}

	public static void RemoveDisconnected(EventHandler<ConnectionEventArgs> handler)
	{
		Unsubscribe(ref disconnected, handler);
	}

	public static void AddFaulted(EventHandler<ConnectionEventArgs> handler)
	{
		Subscribe(ref faulted, handler);
	}

	public static void RemoveFaulted(EventHandler<ConnectionEventArgs> handler)
	{
		Unsubscribe(ref faulted, handler);
	}

	public static void AddRecovered(EventHandler<ConnectionEventArgs> handler)
	{
		Subscribe(ref recovered, handler);
	}

	public static void RemoveRecovered(EventHandler<ConnectionEventArgs> handler)
	{
		Unsubscribe(ref recovered, handler);
	}

	public static void AddReset(EventHandler<ConnectionEventArgs> handler)
	{
		Subscribe(ref reset, handler);
	}

	public static void RemoveReset(EventHandler<ConnectionEventArgs> handler)
	{
		Unsubscribe(ref reset, handler);
	}

	/// <summary>
	/// This overload takes ConnectionStateEventArgs handlers and adds them to the stateChanged
	/// list, not to opened.
	/// </summary>
	public static void AddOpened(EventHandler<ConnectionStateEventArgs> handler)
	{
		Subscribe(ref stateChanged, handler);
	}

	public static void RemoveOpened(EventHandler<ConnectionStateEventArgs> handler)
	{
		Unsubscribe(ref stateChanged, handler);
	}

	public static StatusFilter GetStatusFilter()
	{
		return statusFilter;
	}

	public static void SetStatusFilter(StatusFilter value)
	{
		statusFilter = value;
	}

	/// <summary>
	/// If a filter is set and returns true for e, nothing is checked. Otherwise any result type
	/// other than OK throws the exception the status creates. Example: with no filter a failed
	/// status throws; with a filter that returns true for it, the call returns normally.
	/// </summary>
	public static void ValidateStatus(OperationResult e)
	{
		StatusFilter filter = ConnectionEvents.statusFilter;
		if (filter == null || !filter(e))
		{
			ErrorStatus status = e.Status;
			if (status.GetResultType() != ResultType.OK)
			{
				throw status.CreateException();
			}
		}
	}

	/// <summary>
	/// The field is copied to a local before the null test, so a concurrent unsubscribe that
	/// empties the field cannot cause a call on null. The sender is null because the events are
	/// static. An exception from a handler propagates to the caller, and later handlers in the list
	/// do not run.
	/// </summary>
	internal static void RaiseOpened(Welrator.Advanced.PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> handler = ConnectionEvents.opened;
		if (handler != null)
		{
			handler(null, new ConnectionEventArgs(connection));
		}
	}

	internal static void RaiseClosed(Welrator.Advanced.PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> handler = ConnectionEvents.closed;
		if (handler != null)
		{
			handler(null, new ConnectionEventArgs(connection));
		}
	}

	internal static void RaiseConnecting(Welrator.Advanced.PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> handler = ConnectionEvents.connecting;
		if (handler != null)
		{
			handler(null, new ConnectionEventArgs(connection));
		}
	}

	internal static void RaiseConnected(Welrator.Advanced.PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> handler = ConnectionEvents.connected;
		if (handler != null)
		{
			handler(null, new ConnectionEventArgs(connection));
		}
	}

	internal static void RaiseDisconnecting(Welrator.Advanced.PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> handler = ConnectionEvents.disconnecting;
		if (handler != null)
		{
			handler(null, new ConnectionEventArgs(connection));
		}
	}

	internal static void RaiseDisconnected(Welrator.Advanced.PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> handler = ConnectionEvents.disconnected;
		if (handler != null)
		{
			handler(null, new ConnectionEventArgs(connection));
		}
	}

	internal static void RaiseFaulted(Welrator.Advanced.PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> handler = ConnectionEvents.faulted;
		if (handler != null)
		{
			handler(null, new ConnectionEventArgs(connection));
		}
	}

	internal static void RaiseRecovered(Welrator.Advanced.PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> handler = ConnectionEvents.recovered;
		if (handler != null)
		{
			handler(null, new ConnectionEventArgs(connection));
		}
	}

	internal static void RaiseReset(Welrator.Advanced.PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> handler = ConnectionEvents.reset;
		if (handler != null)
		{
			handler(null, new ConnectionEventArgs(connection));
		}
	}

	/// <summary>
	/// Same pattern, passing both states so handlers can see the transition.
	/// </summary>
	internal static void RaiseStateChanged(Welrator.Advanced.PlcDeviceConnection connection, ConnectionState currentState, ConnectionState previousState)
	{
		EventHandler<ConnectionStateEventArgs> handler = ConnectionEvents.stateChanged;
		if (handler != null)
		{
			handler(null, new ConnectionStateEventArgs(connection, currentState, previousState));
		}
	}
}
