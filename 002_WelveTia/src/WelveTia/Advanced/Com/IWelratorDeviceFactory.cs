/*
 * COM factory for WelratorDevice; with no arguments it uses a null endpoint and the S7300_400
 * device type.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("AA496E6D-DCC3-4D22-B36F-12C4C910D579")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IWelratorDeviceFactory
    {
        WelratorDevice Create(PlcDeviceEndPoint endPoint = null, WelratorDeviceType type = WelratorDeviceType.S7300_400);
    }
}
