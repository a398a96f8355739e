/*
 * COM dual interface for one device: its endpoint, device type and channel type are settable, and
 * it hands out connections, block info and device info.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [Guid("65DE6684-8CED-4384-B0A9-2AE241053430")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    public interface IWelratorDevice
    {
        WelratorChannelType ChannelType { get; set; }
        PlcDeviceEndPoint EndPoint { get; set; }
        WelratorDeviceType Type { get; set; }
        PlcDeviceConnection CreateConnection(bool createNew = true);
        PlcBlockInfo GetBlock(string operand);
        IPlcDeviceInfo GetInfo();
        string ToString();
    }
}
