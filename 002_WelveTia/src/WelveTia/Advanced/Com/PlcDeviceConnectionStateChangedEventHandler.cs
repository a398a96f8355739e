/*
 * Delegate hidden from COM; the sender goes by ref, marshaled as IDispatch.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [ComVisible(false)]
    public delegate void PlcDeviceConnectionStateChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] ref object sender, PlcDeviceConnectionStateChangedEventArgs e);
}
