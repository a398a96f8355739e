namespace WelveTia.Advanced.Com
{
    using System;

    /// <summary>
    /// The defaults declared here are what COM clients get when they omit arguments. Changing them
    /// changes behavior for existing callers without a rebuild.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.Guid("6922D617-4639-4238-AB0C-2A662951BFA6")]
    public interface ISiemensDeviceFactory
    {
        /// <summary>
        /// Creates an instance of the <see cref="SiemensDevice" /> class.
        /// </summary>
        /// <param name="endPoint">A <see cref="PlcDeviceEndPoint" /> object that identifies the end point where the device is located. Default is null.</param>
        /// <param name="type">The type of the S7 family device. Default is S7300_400.</param>
        SiemensDevice Create(PlcDeviceEndPoint endPoint = null, SiemensDeviceType type = SiemensDeviceType.S7300_400);
    }
}
