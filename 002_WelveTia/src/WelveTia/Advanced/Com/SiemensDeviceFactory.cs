namespace WelveTia.Advanced.Com
{
    using System;

    /// <summary>
    /// These COM identities are part of the public contract, so they must stay the same between
    /// builds.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("IPS7Adv.SiemensDeviceFactory")]
    [System.Runtime.InteropServices.Guid("2DE975AB-C8B6-48B4-88B8-A2AF938871B1")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class SiemensDeviceFactory : ISiemensDeviceFactory
    {
        /// <summary>
        /// Using the factory alone also runs assembly initialization, even before any device class
        /// has been touched.
        /// </summary>
        static SiemensDeviceFactory() { global::Lorvirix.Advanced.DevInitializer.AssemblyInitialize(); }

        /// <summary>
        /// Initializes a new instance of the <see cref="SiemensDeviceFactory" /> class.
        /// </summary>
        public SiemensDeviceFactory() { }

        /// <summary>
        /// Creates an instance of the <see cref="SiemensDevice" /> class.
        /// </summary>
        /// <param name="endPoint">A <see cref="PlcDeviceEndPoint" /> object that identifies the end point where the device is located. Default is null.</param>
        /// <param name="type">The type of the S7 family device. Default is S7300_400.</param>
        public SiemensDevice Create(PlcDeviceEndPoint endPoint = null, SiemensDeviceType type = SiemensDeviceType.S7300_400)
        {
            // When no end point is given, the type argument is ignored and the inner device keeps
            // its own default type.
            if (endPoint == null) return new SiemensDevice();
            return new SiemensDevice(endPoint, type);
        }
    }
}
