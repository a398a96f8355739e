/*
 * Carries the connection state before and after a change to event handlers; the constructor takes
 * the old state first and the new one second.
 */
using System;
using System.Diagnostics;

internal sealed class ValueChangedEventArgs : EventArgs {
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ConnectionState newValue;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private ConnectionState oldValue;

    public ValueChangedEventArgs(ConnectionState e, ConnectionState @as) {
        oldValue = e;
        newValue = @as;
    }

    public ConnectionState GetNewValue() {
        return newValue;
    }

    public ConnectionState GetOldValue() {
        return oldValue;
    }
}
