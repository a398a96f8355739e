using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {

    /// <summary>
    /// Represents the method that will handle an event raised by a COM-visible object.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">An <see cref="ComEventArgs"/> that contains the event data.</param>
    [ComVisible(false)]
    public delegate void ComEventHandler([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ComEventArgs e);
}
