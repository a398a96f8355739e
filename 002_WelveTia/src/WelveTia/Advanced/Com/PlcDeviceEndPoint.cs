/*
 * Wraps an inner NetworkChannelBase for COM, exposing its address family and passing hashing and
 * text on to it. Derived types can only be created inside this assembly, through the internal
 * constructor.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ClassInterface(ClassInterfaceType.None)]
[Description("Represents an endpoint that defines how a device is reached. This is the base class of IPDeviceEndPoint; it cannot be created with New.")]
[Guid("615B8734-F5DF-4A34-AE74-4411DA6349F5")]
[ProgId("IPS7Adv.PlcDeviceEndPoint")]
[ComVisible(true)]
public abstract class PlcDeviceEndPoint : IPlcDeviceEndPoint
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private NetworkChannelBase endPoint;

    public AddressFamily AddressFamily => (AddressFamily)endPoint.AddressFamily;

    internal PlcDeviceEndPoint(NetworkChannelBase innerEndPoint)
    {
        ArgumentGuard.ValidateNotNull(innerEndPoint, StringTable.GetString(1156720439), false);
        endPoint = innerEndPoint;
    }

    internal NetworkChannelBase InnerEndPoint()
    {
        return endPoint;
    }

    public override int GetHashCode()
    {
        return endPoint.GetHashCode();
    }

    /// <summary>
    /// DispId 0 makes ToString the default member, so a COM client that uses the object as a value
    /// gets the endpoint's text.
    /// </summary>
    [DispId(0)]
    public override string ToString()
    {
        return endPoint.ToString();
    }
}
