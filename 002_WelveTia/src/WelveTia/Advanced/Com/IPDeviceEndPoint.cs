/*
 * Wraps an endpoint that addresses a device by IP address, rack and slot for COM. The internal
 * constructors build the underlying endpoint and hand it to the PlcDeviceEndPoint base. Every
 * property casts InnerEndPoint back to that endpoint type to read or change it, so the wrapper
 * keeps no values of its own.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("7D8A21CD-94C5-41F3-AD64-0A2463031C52")]
[ProgId("IPS7Adv.IPDeviceEndPoint")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Represents an endpoint that addresses a device by its IP address, rack and slot.")]
public class IPDeviceEndPoint : PlcDeviceEndPoint, IIPDeviceEndPoint
{
    /// <summary>
    /// Callers outside the assembly create instances through IPDeviceEndPointFactory, and the
    /// constructor chosen there decides which of rack and slot are passed on.
    /// </summary>
    internal IPDeviceEndPoint(string address) : base(new global::Welrator.Advanced.IPDeviceEndPoint(address))
    {
    }

    internal IPDeviceEndPoint(string address, int rack) : base(new global::Welrator.Advanced.IPDeviceEndPoint(address, rack))
    {
    }

    internal IPDeviceEndPoint(string address, int rack, int slot) : base(new global::Welrator.Advanced.IPDeviceEndPoint(address, rack, slot))
    {
    }

    public string Address
    {
        get => ((global::Welrator.Advanced.IPDeviceEndPoint)InnerEndPoint()).Address.ToString();
        set
        {
            ArgumentGuard.ValidateNotNull(value, StringTable.GetString(1156718909), false);

            // The text is parsed only when it differs from the current address's string form.
            // IPAddress.Parse throws FormatException for text that is not an IP address.
            if (!((global::Welrator.Advanced.IPDeviceEndPoint)InnerEndPoint()).Address.ToString().Equals(value))
            {
                ((global::Welrator.Advanced.IPDeviceEndPoint)InnerEndPoint()).Address = System.Net.IPAddress.Parse(value);
            }
        }
    }

    public bool IsCustomRack => ((global::Welrator.Advanced.IPDeviceEndPoint)InnerEndPoint()).IsCustomRack;

    public bool IsCustomSlot => ((global::Welrator.Advanced.IPDeviceEndPoint)InnerEndPoint()).IsCustomSlot;

    public int Rack
    {
        get => ((global::Welrator.Advanced.IPDeviceEndPoint)InnerEndPoint()).Rack;
        set => ((global::Welrator.Advanced.IPDeviceEndPoint)InnerEndPoint()).Rack = value;
    }

    public int Slot
    {
        get => ((global::Welrator.Advanced.IPDeviceEndPoint)InnerEndPoint()).Slot;
        set => ((global::Welrator.Advanced.IPDeviceEndPoint)InnerEndPoint()).Slot = value;
    }
}
