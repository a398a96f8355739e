/*
 * Event arguments that carry a previous and a new ConnectionState, readable but never changed
 * after construction.
 */
using System;
using System.Diagnostics;

sealed class BoundsEventArgs : EventArgs
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ConnectionState newValue;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private ConnectionState oldValue;

	/// <summary>
	/// The old state is the first constructor argument, the new state the second.
	/// </summary>
	public BoundsEventArgs(ConnectionState e, ConnectionState @as)
	{
		oldValue = e;
		newValue = @as;
	}

	public ConnectionState NewValue()
	{
		return newValue;
	}

	public ConnectionState OldValue()
	{
		return oldValue;
	}
}
