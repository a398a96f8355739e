using System;
using System.Net.Sockets;
using System.Runtime.InteropServices;

using ComponentModelDescription = System.ComponentModel.DescriptionAttribute;

namespace WelveTia.Advanced.Com
{
    /// <summary>
    /// Defines the endpoints that identify where and via which route a device is reached.
    /// </summary>
    [ComVisible(true), Guid("C33771E2-7B04-4C50-821B-9DFBF278570E"), InterfaceType(ComInterfaceType.InterfaceIsDual), ComponentModelDescription("Provides the members of an endpoint that defines how a device is reached.")]
    public interface IPlcDeviceEndPoint
    {
        /// <summary>
        /// Gets the address family of the endpoint.
        /// </summary>
        AddressFamily AddressFamily { [ComponentModelDescription("Gets the address family of the endpoint.")] get; }
        /// <summary>
        /// Returns a hash code for the endpoint.
        /// </summary>
        [ComponentModelDescription("Returns a hash code for the endpoint.")]
        new int GetHashCode();
        /// <summary>
        /// Returns a string that represents the endpoint.
        /// </summary>
        [DispId(0)]
        [ComponentModelDescription("Returns a string that represents the endpoint.")]
        new string ToString();
    }
}
