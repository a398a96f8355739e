/*
 * Declares an IDispatch-only COM event interface with one Changed callback at DispId 1, whose
 * sender is marshaled by reference as IDispatch.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    [ComVisible(true)]
    [Guid("337067D1-6C2E-4281-A15D-1DA274D03BA8")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    public interface IPlcStatusEvents {

		/// <summary>
		/// Raised when status changed.
		/// </summary>
		[DispId(1)]
		void Changed([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
		
	}
}
