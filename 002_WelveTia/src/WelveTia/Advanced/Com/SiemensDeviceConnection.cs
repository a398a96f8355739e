/*
 * Exposes a Siemens device connection to COM clients, declares IPlcDeviceConnectionEvents as its
 * COM event source, and takes its connection behavior from PlcDeviceConnection.
 */
using WelveTia.Advanced;
using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IPlcDeviceConnectionEvents))]
    [ComVisible(true)]
    [ProgId("IPS7Adv.SiemensDeviceConnection")]
    [Guid("A740C90E-8A9D-417F-9927-E3C8824FE2F2")]
    public class SiemensDeviceConnection : PlcDeviceConnection, ISiemensDeviceConnection
    {

        /// <summary>
        /// Internal, so only this assembly creates instances, each wrapping an existing Welrator
        /// connection together with its device.
        /// </summary>
        internal SiemensDeviceConnection(Welrator.Advanced.WelratorDeviceConnection connection, SiemensDevice device) : base(connection, device)
        { }

        ~SiemensDeviceConnection()
        {
            // Passing false marks this as a finalizer call under the dispose pattern.
            Dispose(false);
        }

    }
}
