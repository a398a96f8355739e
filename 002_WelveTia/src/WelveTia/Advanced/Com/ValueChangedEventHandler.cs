/*
 * Delegate hidden from COM whose parameters match IPlcValueEvents.Changed.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [ComVisible(false)]
    public delegate void ValueChangedEventHandler([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ValueChangedEventArgs e);
}
