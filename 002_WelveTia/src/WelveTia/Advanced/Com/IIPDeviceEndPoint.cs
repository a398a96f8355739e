using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {
    
    /// <summary>
    /// Specifies the endpoint from which S7 data is sent.
    /// </summary>
    [ComVisible(true)]
    [Guid("9E443A11-B430-4ACD-9812-759F5494798C")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IIPDeviceEndPoint {

        /// <summary>
        /// Gets or sets the IP address of the endpoint.
        /// </summary>
        string Address { get; set; }

        /// <summary>
        /// Gets the address family of the IP endpoint.
        /// </summary>
        AddressFamily AddressFamily { get; }

        /// <summary>
        /// Gets whether the rack of this endpoint has been explicitly specified.
        /// </summary>
        bool IsCustomRack { get; }

        /// <summary>
        /// Gets whether the slot of this endpoint has been explicitly specified.
        /// </summary>
        bool IsCustomSlot { get; }

        /// <summary>
        /// Gets or sets the rack for the endpoint.
        /// </summary>
        int Rack { get; set; }

        /// <summary>
        /// Gets or sets the slot for the endpoint.
        /// </summary>
        int Slot { get; set; }

        /// <summary>
        /// Returns a hash code for the current System.Object.
        /// </summary>
        /// <returns>A hash code for the current System.Object.</returns>
        int GetHashCode();

        /// <summary>
        /// Returns a System.String that represents the current System.Object.
        /// </summary>
        /// <returns>A System.String that represents the current System.Object.</returns>
        string ToString();
    }

    /// <summary>
    /// Provides methods to allow creation of an <see cref="IIPDeviceEndPoint"/> object.
    /// </summary>
    [ComVisible(true)]
    [Guid("74D17B19-4913-49E5-8B9F-2B7F01A3895B")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IIPDeviceEndPointFactory {

        /// <summary>
        /// Creates an <see cref="IIPDeviceEndPoint"/> from the provided values.
        /// </summary>
        /// <param name="address">The IP address of the PLC.</param>
        /// <param name="rack">The rack.</param>
        /// <param name="slot">The slot.</param>
        /// <returns>The <see cref="IIPDeviceEndPoint"/>.</returns>
        IPDeviceEndPoint Create(string address, int rack = 0, int slot = 2);
    }
}
