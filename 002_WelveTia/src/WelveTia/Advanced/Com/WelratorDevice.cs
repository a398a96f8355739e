/*
 * Exposes a Welrator device to COM by pairing this wrapper with a native Welrator device created
 * in each constructor. ChannelType and Type cast between the COM enums and the native enums by
 * numeric value, so members must line up in value on both sides. Connections come from the native
 * device and are wrapped with this device as their owner.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("348F675F-71E2-4405-A889-CC94F7ACDA61")]
    [ProgId("IPS7Adv.WelratorDevice")]
    public class WelratorDevice : PlcDevice, IWelratorDevice
    {
        public WelratorDevice()
            : base(new Welrator.Advanced.WelratorDevice()) { }

        internal WelratorDevice(PlcDeviceEndPoint endPoint)
            : base(new Welrator.Advanced.WelratorDevice(endPoint.GetNativeEndPoint()))
        {
            EndPoint = endPoint;
        }

        internal WelratorDevice(PlcDeviceEndPoint endPoint, WelratorDeviceType type)
            : base(new Welrator.Advanced.WelratorDevice(endPoint.GetNativeEndPoint(), (DeviceType)type))
        {
            EndPoint = endPoint;
            // The type is set again through the property after construction, writing the same
            // value to the native device a second time.
            Type = type;
        }

        public WelratorChannelType ChannelType
        {
            get { return (WelratorChannelType)((Welrator.Advanced.WelratorDevice)GetNativeDevice()).ChannelType; }
            set { ((Welrator.Advanced.WelratorDevice)GetNativeDevice()).ChannelType = (global::ChannelType)value; }
        }

        public WelratorDeviceType Type
        {
            get { return (WelratorDeviceType)((Welrator.Advanced.WelratorDevice)GetNativeDevice()).Type; }
            set { ((Welrator.Advanced.WelratorDevice)GetNativeDevice()).Type = (DeviceType)value; }
        }

        /// <summary>
        /// Casts the native connection, so the native device must return a WelratorDeviceConnection.
        /// </summary>
        public override PlcDeviceConnection CreateConnection(bool createNew = true)
        {
            Welrator.Advanced.WelratorDeviceConnection connection = (Welrator.Advanced.WelratorDeviceConnection)GetNativeDevice().CreateConnection(createNew);
            // A new wrapper is made on every call, even when the native device returns its cached
            // connection because createNew is false.
            return new WelratorDeviceConnection(connection, this);
        }
    }
}
