using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    /// <summary>
    /// The state-change arguments are a separate dual interface so that script handlers can read
    /// both states.
    /// </summary>
    [ComVisible(true)]
    [Guid("9E458000-2E43-41FB-819A-F1CEFD512DDF")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IPlcDeviceConnectionStateChangedEventArgs {
		
		/// <summary>
		/// Gets the new PLC device connection state.
		/// </summary>
		PlcDeviceConnectionState NewState {
			// NewState is the state after the change.
			get;
		}

		/// <summary>
		/// Gets the old PLC device connection state.
		/// </summary>
		PlcDeviceConnectionState OldState {
			// OldState is the state before the change. Comparing it with NewState shows which
			// transition happened.
			get;
		}

	}
}
