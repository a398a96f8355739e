/*
 * Process-wide static hub for connection events: nine connection events, one state-change event
 * and an optional status filter. Subscribers attach through Add and Remove methods that update
 * each static delegate field without locks. The Raise methods read the field once and invoke it
 * with a null sender and fresh arguments. ThrowIfFailed turns a non-zero status result into the
 * error from ToPlcError unless the filter accepts the source first.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Welrator.Advanced;

internal static class PlcConnectionEvents
{
	/// <summary>
	/// Returning true exempts the given source from the status check in ThrowIfFailed.
	/// </summary>
	public delegate bool StatusFilterHandler(IHasStatus source);

	/// <summary>
	/// Carries the connection together with the state before and after a change; RaiseValueChanged
	/// builds it.
	/// </summary>
	public sealed class ValueChangedEventArgs2 : PlcConnectionEvents.ConnectionEventArgs
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConnectionState newState;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private ConnectionState oldState;

		public ValueChangedEventArgs2(PlcDeviceConnection connection, ConnectionState oldState, ConnectionState newState)
			: base(connection)
		{
			this.oldState = oldState;
			this.newState = newState;
		}
	}

	public class ConnectionEventArgs : EventArgs
	{
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private PlcDeviceConnection connection;

		public ConnectionEventArgs(PlcDeviceConnection connection)
		{
			// Every event argument carries a connection, which passes ArgumentGuard.ValidateNotNull
			// before it is stored; the Raise methods create a new instance on every call.
			ArgumentGuard.ValidateNotNull(connection, "connection", false);
			this.connection = connection;
		}
	}

	/// <summary>
	/// Read once per ThrowIfFailed call; while it is null, every non-zero status throws.
	/// </summary>
	private static StatusFilterHandler statusFilter;

	/// <summary>
	/// Each of these nine fields backs the Add, Remove and Raise methods with the same number, and
	/// in this class they are written only through compare-exchange loops.
	/// </summary>
	private static EventHandler<ConnectionEventArgs> deviceEvent01;

	private static EventHandler<ConnectionEventArgs> deviceEvent02;

	private static EventHandler<ConnectionEventArgs> deviceEvent03;

	private static EventHandler<ConnectionEventArgs> deviceEvent04;

	private static EventHandler<ConnectionEventArgs> deviceEvent05;

	private static EventHandler<ConnectionEventArgs> deviceEvent06;

	private static EventHandler<ConnectionEventArgs> deviceEvent07;

	private static EventHandler<ConnectionEventArgs> deviceEvent08;

	private static EventHandler<ConnectionEventArgs> deviceEvent09;

	/// <summary>
	/// Backs the ValueChangedEventArgs2 overloads of AddDeviceEvent01 and RemoveDeviceEvent01, not
	/// deviceEvent01; RaiseValueChanged invokes it.
	/// </summary>
	private static EventHandler<ValueChangedEventArgs2> valueChanged;

	public static void AddDeviceEvent01(EventHandler<ConnectionEventArgs> handler)
	{
		// Subscribes without a lock: snapshot the field, build a combined delegate, and store it
		// only if the field still holds the snapshot. CompareExchange returns what the field held,
		// so if another thread changed it meanwhile, that value becomes the new snapshot and the
		// loop retries, and no concurrent subscription is lost.
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent01;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Combine(eventHandler2, handler);
			// Delegates are immutable, so Combine returns a new list and the snapshot stays valid
			// for the reference comparison.
			eventHandler = Interlocked.CompareExchange(ref deviceEvent01, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public static void RemoveDeviceEvent01(EventHandler<ConnectionEventArgs> handler)
	{
		// Same compare-exchange loop with Delegate.Remove, which drops the last occurrence of
		// handler, returns the list unchanged if handler is absent, and yields null once the last
		// handler is gone.
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent01;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent01, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Same retrying compare-exchange subscription as AddDeviceEvent01, applied to deviceEvent02.
	/// </summary>
	public static void AddDeviceEvent02(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent02;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent02, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Retrying removal against deviceEvent02, as in RemoveDeviceEvent01.
	/// </summary>
	public static void RemoveDeviceEvent02(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent02;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent02, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange subscription on deviceEvent03.
	/// </summary>
	public static void AddDeviceEvent03(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent03;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent03, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange removal on deviceEvent03.
	/// </summary>
	public static void RemoveDeviceEvent03(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent03;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent03, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange subscription on deviceEvent04.
	/// </summary>
	public static void AddDeviceEvent04(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent04;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent04, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange removal on deviceEvent04.
	/// </summary>
	public static void RemoveDeviceEvent04(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent04;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent04, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange subscription on deviceEvent05.
	/// </summary>
	public static void AddDeviceEvent05(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent05;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent05, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange removal on deviceEvent05.
	/// </summary>
	public static void RemoveDeviceEvent05(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent05;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent05, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange subscription on deviceEvent06.
	/// </summary>
	public static void AddDeviceEvent06(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent06;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent06, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange removal on deviceEvent06.
	/// </summary>
	public static void RemoveDeviceEvent06(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent06;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent06, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange subscription on deviceEvent07.
	/// </summary>
	public static void AddDeviceEvent07(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent07;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent07, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange removal on deviceEvent07.
	/// </summary>
	public static void RemoveDeviceEvent07(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent07;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent07, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange subscription on deviceEvent08.
	/// </summary>
	public static void AddDeviceEvent08(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent08;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent08, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange removal on deviceEvent08.
	/// </summary>
	public static void RemoveDeviceEvent08(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent08;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent08, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange subscription on deviceEvent09.
	/// </summary>
	public static void AddDeviceEvent09(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent09;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent09, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Compare-exchange removal on deviceEvent09.
	/// </summary>
	public static void RemoveDeviceEvent09(EventHandler<ConnectionEventArgs> handler)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent09;
		EventHandler<ConnectionEventArgs> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ConnectionEventArgs> value = (EventHandler<ConnectionEventArgs>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref deviceEvent09, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// This overload shares the name AddDeviceEvent01 but subscribes to valueChanged; the compiler
	/// picks it by the handler's argument type.
	/// </summary>
	public static void AddDeviceEvent01(EventHandler<ValueChangedEventArgs2> handler)
	{
		EventHandler<ValueChangedEventArgs2> eventHandler = valueChanged;
		EventHandler<ValueChangedEventArgs2> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ValueChangedEventArgs2> value = (EventHandler<ValueChangedEventArgs2>)Delegate.Combine(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref valueChanged, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	/// <summary>
	/// Removal counterpart that also targets valueChanged, not deviceEvent01.
	/// </summary>
	public static void RemoveDeviceEvent01(EventHandler<ValueChangedEventArgs2> handler)
	{
		EventHandler<ValueChangedEventArgs2> eventHandler = valueChanged;
		EventHandler<ValueChangedEventArgs2> eventHandler2;
		do
		{
			eventHandler2 = eventHandler;
			EventHandler<ValueChangedEventArgs2> value = (EventHandler<ValueChangedEventArgs2>)Delegate.Remove(eventHandler2, handler);
			eventHandler = Interlocked.CompareExchange(ref valueChanged, value, eventHandler2);
		}
		while ((object)eventHandler != eventHandler2);
	}

	public static StatusFilterHandler GetStatusFilter()
	{
		return statusFilter;
	}

	/// <summary>
	/// A plain assignment; a ThrowIfFailed call already running keeps the filter it read.
	/// </summary>
	public static void SetStatusFilter(StatusFilterHandler filter)
	{
		statusFilter = filter;
	}

	public static void ThrowIfFailed(IHasStatus source)
	{
		// Copied to a local so the null check and the call use the same delegate even if
		// SetStatusFilter runs meanwhile.
		StatusFilterHandler filter = statusFilter;
		// The status is examined when no filter is set or when the filter returns false; a result
		// of 0 passes and any other value throws, e.g. a source whose result is 5, with no filter
		// set, raises the converted error.
		if (filter == null || !filter(source))
		{
			OperationStatus status = source.Status;
			if (status.GetResult() != 0)
			{
				throw status.ToPlcError();
			}
		}
	}

	internal static void RaiseDeviceEvent01(PlcDeviceConnection connection)
	{
		// Reading the field into a local first means a handler removed on another thread between
		// the check and the call cannot cause a null call; handlers removed after the read still
		// run once. No argument object is created when nobody listens.
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent01;
		if (eventHandler != null)
		{
			// The sender is null because the events are static, so handlers find the connection in
			// the arguments; an exception from one handler stops the remaining ones and propagates
			// to the caller.
			eventHandler(null, new ConnectionEventArgs(connection));
		}
	}

	/// <summary>
	/// Raises deviceEvent02 with the same snapshot-then-invoke pattern.
	/// </summary>
	internal static void RaiseDeviceEvent02(PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent02;
		if (eventHandler != null)
		{
			eventHandler(null, new ConnectionEventArgs(connection));
		}
	}

	/// <summary>
	/// Snapshot-then-invoke for deviceEvent03.
	/// </summary>
	internal static void RaiseDeviceEvent03(PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent03;
		if (eventHandler != null)
		{
			eventHandler(null, new ConnectionEventArgs(connection));
		}
	}

	/// <summary>
	/// Snapshot-then-invoke for deviceEvent04.
	/// </summary>
	internal static void RaiseDeviceEvent04(PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent04;
		if (eventHandler != null)
		{
			eventHandler(null, new ConnectionEventArgs(connection));
		}
	}

	/// <summary>
	/// Snapshot-then-invoke for deviceEvent05.
	/// </summary>
	internal static void RaiseDeviceEvent05(PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent05;
		if (eventHandler != null)
		{
			eventHandler(null, new ConnectionEventArgs(connection));
		}
	}

	/// <summary>
	/// Snapshot-then-invoke for deviceEvent06.
	/// </summary>
	internal static void RaiseDeviceEvent06(PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent06;
		if (eventHandler != null)
		{
			eventHandler(null, new ConnectionEventArgs(connection));
		}
	}

	/// <summary>
	/// Snapshot-then-invoke for deviceEvent07.
	/// </summary>
	internal static void RaiseDeviceEvent07(PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent07;
		if (eventHandler != null)
		{
			eventHandler(null, new ConnectionEventArgs(connection));
		}
	}

	/// <summary>
	/// Snapshot-then-invoke for deviceEvent08.
	/// </summary>
	internal static void RaiseDeviceEvent08(PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent08;
		if (eventHandler != null)
		{
			eventHandler(null, new ConnectionEventArgs(connection));
		}
	}

	/// <summary>
	/// Snapshot-then-invoke for deviceEvent09.
	/// </summary>
	internal static void RaiseDeviceEvent09(PlcDeviceConnection connection)
	{
		EventHandler<ConnectionEventArgs> eventHandler = deviceEvent09;
		if (eventHandler != null)
		{
			eventHandler(null, new ConnectionEventArgs(connection));
		}
	}

	internal static void RaiseValueChanged(PlcDeviceConnection connection, ConnectionState oldState, ConnectionState newState)
	{
		// Snapshots valueChanged and, if anyone has subscribed, passes the old and new state in
		// one argument object, again with a null sender.
		EventHandler<ValueChangedEventArgs2> eventHandler = valueChanged;
		if (eventHandler != null)
		{
			eventHandler(null, new ValueChangedEventArgs2(connection, oldState, newState));
		}
	}
}
