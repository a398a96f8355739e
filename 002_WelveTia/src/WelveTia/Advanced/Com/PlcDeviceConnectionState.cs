/*
 * COM enum of connection states, implicitly numbered from Created as 0 to Closed as 8.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("8DD74C21-5E7B-4284-92FF-A924BEFC460E")]
    [ComVisible(true)]
    public enum PlcDeviceConnectionState
    {
        Created,
        Opening,
        Opened,
        Connecting,
        Connected,
        Disconnected,
        Faulted,
        Closing,
        Closed
    }
}
