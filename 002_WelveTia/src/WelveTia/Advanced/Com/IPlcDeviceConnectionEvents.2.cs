using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// This is an IDispatch-only source interface, so event sinks are bound by DispId. Keep the
    /// DispIds unchanged, or sinks in existing scripts stop receiving calls.
    /// </summary>
    [ComVisible(true)]
    [Guid("2A7CBD94-F2B9-479C-AFC1-80AA9F215918")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPlcDeviceConnectionEvents {

		/// <summary>
		/// Raised when connection is closed.
		/// </summary>
		[DispId(1)]
		void Closed([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

		/// <summary>
		/// Raised when connection is closing.
		/// </summary>
		[DispId(2)]
		void Closing([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

		/// <summary>
		/// Raised when connection is opened.
		/// </summary>
		[DispId(3)]
		void Connected([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

		/// <summary>
		/// Raised when connection is opening.
		/// </summary>
		[DispId(4)]
		void Connecting([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

		/// <summary>
		/// Raised on connection disconnected from the network.
		/// </summary>
		[DispId(5)]
		void Disconnected([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

		/// <summary>
		/// Raised when connection is faulted.
		/// </summary>
		[DispId(6)]
		void Faulted([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

		/// <summary>
		/// Raised when connection is opened.
		/// </summary>
		[DispId(7)]
		void Opened([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

		/// <summary>
		/// Raised when connection is opening.
		/// </summary>
		[DispId(8)]
		void Opening([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);

		/// <summary>
		/// Raised on connection state changed.
		/// </summary>
		[DispId(9)]
		void StateChanged([MarshalAs(UnmanagedType.IDispatch)] ref object sender, PlcDeviceConnectionStateChangedEventArgs e);

	}
}
