namespace WelveTia.Advanced.Com
{
    using System;

    /// <summary>
    /// COM clients call this dual interface by vtable slot order. Keep the GUID and member order as
    /// they are. ToString is declared here so that it is reachable through COM.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.InterfaceType(System.Runtime.InteropServices.ComInterfaceType.InterfaceIsDual)]
    [System.Runtime.InteropServices.Guid("2842C67E-958E-4BCE-85CA-8BB24CA06A37")]
    public interface ISiemensDevice
    {
        /// <summary>
        /// Specifies the channel type of the device.
        /// </summary>
        SiemensChannelType ChannelType { get; set; }

        /// <summary>
        /// Gets or sets the end point of the device.
        /// </summary>
        PlcDeviceEndPoint EndPoint { get; set; }

        /// <summary>
        /// Specifies the type of the device.
        /// </summary>
        SiemensDeviceType Type { get; set; }

        /// <summary>
        /// Creates a new (or clone) connection of the device.
        /// </summary>
        /// <param name="createNew">If false, a connection clone is returned otherwise a new connection is created. Default is true.</param>
        PlcDeviceConnection CreateConnection(bool createNew = true);

        /// <summary>
        /// Parses a PLC block operand and returns the resulting PLC block information.
        /// </summary>
        /// <param name="operand">The PLC block operand.</param>
        PlcBlockInfo GetBlock(string operand);

        /// <summary>
        /// Retrieves information about the device.
        /// </summary>
        IPlcDeviceInfo GetInfo();

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        string ToString();
    }
}
