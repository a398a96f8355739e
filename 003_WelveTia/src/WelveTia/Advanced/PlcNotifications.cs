/*
 * Serves as a process-wide hub for connection lifecycle notifications and for status evaluation.
 * Connection code calls the internal Raise methods. Each one wraps the connection in a new
 * event-args object and invokes the matching static event with a null sender, so subscribers
 * identify the source only through the args. EvaluateStatusCore lets a hook assigned through
 * EvaluateStatus decide how a provider's status is handled, and otherwise throws the status
 * exception. Because the events and the hook are static, subscribers receive notifications from
 * every connection that raises them.
 */
using System;
using System.Diagnostics;

namespace WelveTia.Advanced
{
    public static class PlcNotifications
    {
        /// <summary>
        /// Base args for the lifecycle events. The constructor rejects a null connection, so
        /// handlers can rely on Connection being set.
        /// </summary>
        public class PlcDeviceConnectionEventArgs : EventArgs
        {
            public PlcDeviceConnectionEventArgs(PlcDeviceConnection connection)
            {
                ArgumentGuard.ValidateNotNull(connection, nameof(connection), false);

                Connection = connection;
            }

            public PlcDeviceConnection Connection { get; }
        }

        /// <summary>
        /// Carries both states so a handler can react to a specific transition without tracking the
        /// previous state itself.
        /// </summary>
        public class PlcDeviceConnectionStateChangedEventArgs : PlcDeviceConnectionEventArgs
        {
            public PlcDeviceConnectionStateChangedEventArgs(PlcDeviceConnection connection, PlcDeviceConnectionState oldState, PlcDeviceConnectionState newState)
                : base(connection)
            {
                OldState = oldState;
                NewState = newState;
            }

            public PlcDeviceConnectionState NewState { get; }
            public PlcDeviceConnectionState OldState { get; }
        }

        /// <summary>
        /// Returning true marks the status as handled. Returning false lets EvaluateStatusCore
        /// apply its default rule.
        /// </summary>
        public delegate bool EvaluateStatusDelegate(IPlcStatusProvider provider);

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private static EvaluateStatusDelegate _EvaluateStatus;

        public static event EventHandler<PlcDeviceConnectionEventArgs> ConnectionClosed;

        public static event EventHandler<PlcDeviceConnectionEventArgs> ConnectionClosing;

        public static event EventHandler<PlcDeviceConnectionEventArgs> ConnectionConnected;

        public static event EventHandler<PlcDeviceConnectionEventArgs> ConnectionConnecting;

        public static event EventHandler<PlcDeviceConnectionEventArgs> ConnectionCreated;

        public static event EventHandler<PlcDeviceConnectionEventArgs> ConnectionDisconnected;

        public static event EventHandler<PlcDeviceConnectionEventArgs> ConnectionFaulted;

        public static event EventHandler<PlcDeviceConnectionEventArgs> ConnectionOpened;

        public static event EventHandler<PlcDeviceConnectionEventArgs> ConnectionOpening;

        public static event EventHandler<PlcDeviceConnectionStateChangedEventArgs> ConnectionStateChanged;

        /// <summary>
        /// Optional global hook. Setting it to null restores the default of throwing on any status
        /// other than NoError.
        /// </summary>
        public static EvaluateStatusDelegate EvaluateStatus
        {
            get
            {
                return _EvaluateStatus;
            }
            set
            {
                _EvaluateStatus = value;
            }
        }

        /// <summary>
        /// Reads the hook into a local once, so a concurrent change to EvaluateStatus between the
        /// null check and the call cannot cause a null invocation. If no hook is set or the hook
        /// returns false, a status whose code is not NoError has its Exception thrown, while a
        /// NoError status returns normally.
        /// </summary>
        public static void EvaluateStatusCore(IPlcStatusProvider provider)
        {
            var @delegate = _EvaluateStatus;

            if (@delegate == null || !@delegate(provider))
            {
                var faultStatus = provider.Status;

                if (faultStatus.Code != PlcStatusCode.NoError)
                {
                    throw faultStatus.Exception;
                }
            }
        }

        /// <summary>
        /// Each Raise method uses ?.Invoke, which reads the event field once, so unsubscribing on
        /// another thread cannot turn the call into a null invocation. Exceptions thrown by
        /// handlers propagate to the caller.
        /// </summary>
        internal static void RaiseConnectionClosed(PlcDeviceConnection connection)
        {
            ConnectionClosed?.Invoke(null, new PlcDeviceConnectionEventArgs(connection));
        }

        internal static void RaiseConnectionClosing(PlcDeviceConnection connection)
        {
            ConnectionClosing?.Invoke(null, new PlcDeviceConnectionEventArgs(connection));
        }
        internal static void RaiseConnectionConnected(PlcDeviceConnection connection)
        {
            ConnectionConnected?.Invoke(null, new PlcDeviceConnectionEventArgs(connection));
        }

        internal static void RaiseConnectionConnecting(PlcDeviceConnection connection)
        {
            ConnectionConnecting?.Invoke(null, new PlcDeviceConnectionEventArgs(connection));
        }

        internal static void RaiseConnectionCreated(PlcDeviceConnection connection)
        {
            ConnectionCreated?.Invoke(null, new PlcDeviceConnectionEventArgs(connection));
        }

        internal static void RaiseConnectionDisconnected(PlcDeviceConnection connection)
        {
            ConnectionDisconnected?.Invoke(null, new PlcDeviceConnectionEventArgs(connection));
        }

        internal static void RaiseConnectionFaulted(PlcDeviceConnection connection)
        {
            ConnectionFaulted?.Invoke(null, new PlcDeviceConnectionEventArgs(connection));
        }

        internal static void RaiseConnectionOpened(PlcDeviceConnection connection)
        {
            ConnectionOpened?.Invoke(null, new PlcDeviceConnectionEventArgs(connection));
        }

        internal static void RaiseConnectionOpening(PlcDeviceConnection connection)
        {
            ConnectionOpening?.Invoke(null, new PlcDeviceConnectionEventArgs(connection));
        }

        /// <summary>
        /// The old and new states are forwarded as given, even when they are equal.
        /// </summary>
        internal static void RaiseConnectionStateChanged(PlcDeviceConnection connection, PlcDeviceConnectionState oldState, PlcDeviceConnectionState newState)
        {
            ConnectionStateChanged?.Invoke(null, new PlcDeviceConnectionStateChangedEventArgs(connection, oldState, newState));
        }
    }
}
