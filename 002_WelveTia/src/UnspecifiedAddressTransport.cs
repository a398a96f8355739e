using System.Net.Sockets;

/// <summary>
/// Provides an end point whose address family is unspecified.
/// </summary>
internal sealed class UnspecifiedAddressTransport : NativeDeviceEndPoint
{
    public UnspecifiedAddressTransport()
    {
    }

    public override AddressFamily AddressFamily
    {
        get
        {
            return AddressFamily.Unspecified;
        }
    }
}
