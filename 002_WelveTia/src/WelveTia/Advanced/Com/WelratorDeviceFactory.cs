using System;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    [ClassInterface(ClassInterfaceType.None)]
    [ComVisible(true)]
    [Guid("02CFD5F5-635A-4452-8D87-DF386305703F")]
    [ProgId("IPS7Adv.WelratorDeviceFactory")]
    public class WelratorDeviceFactory : IWelratorDeviceFactory
    {
        public WelratorDeviceFactory() { }

        /// <summary>
        /// A null endpoint returns a device without an endpoint and ignores the type argument.
        /// Otherwise both are passed on, and the type defaults to S7300_400.
        /// </summary>
        public WelratorDevice Create(PlcDeviceEndPoint endPoint = null, WelratorDeviceType type = WelratorDeviceType.S7300_400)
        {
            if (endPoint == null)
            {
                return new WelratorDevice();
            }

            return new WelratorDevice(endPoint, type);
        }
    }
}
