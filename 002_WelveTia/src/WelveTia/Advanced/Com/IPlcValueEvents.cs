/*
 * Dispatch-only event interface; Changed at DispId 1 has the same parameters as
 * ValueChangedEventHandler.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("7D860178-4825-46DB-B0A6-E7C57D7FA8ED")]
    [InterfaceType(ComInterfaceType.InterfaceIsIDispatch)]
    [ComVisible(true)]
    public interface IPlcValueEvents
    {
        [DispId(1)]
        void Changed([MarshalAs(UnmanagedType.IDispatch)] ref object sender, ValueChangedEventArgs e);
    }
}
