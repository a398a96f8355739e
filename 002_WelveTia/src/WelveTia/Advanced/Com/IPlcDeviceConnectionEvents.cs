using System;
using System.Runtime.InteropServices;

using ComponentModelDescription = System.ComponentModel.DescriptionAttribute;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Defines the events of device connections.
    /// </summary>
    [ComVisible(true), Guid("2A7CBD94-F2B9-479C-AFC1-80AA9F215918"), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), ComponentModelDescription("Defines the events of a PlcDeviceConnection (dispatch interface for event sinks).")]
    public interface IPlcDeviceConnectionEvents
    {
        /// <summary>
        /// Occurs when the connection transitions into the closed state.
        /// </summary>
        [DispId(1), ComponentModelDescription("Occurs when the connection transitions into the closed state.")]
        void Closed([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
        /// <summary>
        /// Occurs when the connection transitions into the closing state.
        /// </summary>
        [DispId(2), ComponentModelDescription("Occurs when the connection transitions into the closing state.")]
        void Closing([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
        /// <summary>
        /// Occurs when the connection transitions into the connected state.
        /// </summary>
        [DispId(3), ComponentModelDescription("Occurs when the connection transitions into the connected state.")]
        void Connected([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
        /// <summary>
        /// Occurs when the connection transitions into the connecting state.
        /// </summary>
        [DispId(4), ComponentModelDescription("Occurs when the connection transitions into the connecting state.")]
        void Connecting([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
        /// <summary>
        /// Occurs when the connection transitions into the disconnected state, because an established connection or an attempt to connect has been broken or failed.
        /// </summary>
        [DispId(5), ComponentModelDescription("Occurs when the connection transitions into the disconnected state, because an established connection or an attempt to connect has been broken or failed.")]
        void Disconnected([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
        /// <summary>
        /// Occurs when the connection transitions into the faulted state.
        /// </summary>
        [DispId(6), ComponentModelDescription("Occurs when the connection transitions into the faulted state.")]
        void Faulted([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
        /// <summary>
        /// Occurs when the connection transitions into the opened state.
        /// </summary>
        [DispId(7), ComponentModelDescription("Occurs when the connection transitions into the opened state.")]
        void Opened([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
        /// <summary>
        /// Occurs when the connection transitions into the opening state.
        /// </summary>
        [DispId(8), ComponentModelDescription("Occurs when the connection transitions into the opening state.")]
        void Opening([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
        /// <summary>
        /// Occurs when the state of the connection has changed.
        /// </summary>
        [DispId(9), ComponentModelDescription("Occurs when the state of the connection has changed.")]
        void StateChanged([MarshalAs(UnmanagedType.IDispatch)] ref object sender, PlcDeviceConnectionStateChangedEventArgs e);
    }
    /// <summary>
    /// Defines the data of the StateChanged event of device connections.
    /// </summary>
    [ComVisible(true), Guid("9E458000-2E43-41FB-819A-F1CEFD512DDF"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComponentModelDescription("Provides the data of the StateChanged event of a PlcDeviceConnection.")]
    public interface IPlcDeviceConnectionStateChangedEventArgs
    {
        /// <summary>
        /// Gets the state into which the connection has changed.
        /// </summary>
        PlcDeviceConnectionState NewState { [ComponentModelDescription("Gets the state into which the connection has changed.")] get; }
        /// <summary>
        /// Gets the state the connection had before the change.
        /// </summary>
        PlcDeviceConnectionState OldState { [ComponentModelDescription("Gets the state the connection had before the change.")] get; }
    }
}
