/*
 * Declares the COM dual interface for a controller device. EndPoint holds where the device is
 * reached. CreateConnection yields the PlcDeviceConnection that the value interfaces'
 * UsingConnection methods take: by default it creates a new one, and passing false returns the one
 * created before. GetBlock and GetInfo query a block and the device metadata.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// The Guid is the COM interface identifier. Members of this dual interface keep their order,
    /// properties first, for early-bound clients.
    /// </summary>
    [Guid("083A5E83-1A70-4B46-A5D9-135DF1FB6F39")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    [ComVisible(true)]
    [System.ComponentModel.Description("Provides the members of a programmable logic controller (PLC) device: its endpoint, connections, blocks and metadata.")]
    public interface IPlcDevice
    {
        // Properties:
        PlcDeviceEndPoint EndPoint { [System.ComponentModel.Description("Gets or sets the endpoint of the device.")] get; set; }

        // Methods:
        [System.ComponentModel.Description("Creates a connection to the device or returns the connection created before.")]
        PlcDeviceConnection CreateConnection(bool createNew = true);
        /// <summary>
        /// The block is named by an operand string, and the returned PlcBlockInfo identifies it by
        /// its Operand property.
        /// </summary>
        [System.ComponentModel.Description("Gets information about a block of the device, for example a data block.")]
        PlcBlockInfo GetBlock(string operand);
        [System.ComponentModel.Description("Retrieves the metadata of the device, such as its name, the module type and serial numbers.")]
        IPlcDeviceInfo GetInfo();
        [System.ComponentModel.Description("Returns a string that represents the device.")]
        string ToString();
    }
}
