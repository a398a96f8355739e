/*
 * Lets COM callers build an IPDeviceEndPoint, choosing the constructor by which arguments differ
 * from their defaults.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("0834E23A-8B47-49BC-8234-013778D9D7E7")]
[ProgId("IPS7Adv.IPDeviceEndPointFactory")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Creates IPDeviceEndPoint objects. COM has no constructors with parameters; this class replaces them.")]
public class IPDeviceEndPointFactory : IIPDeviceEndPointFactory
{
    public IPDeviceEndPoint Create(string address, int rack = 0, int slot = 2)
    {
        // Rack 0 with slot 2 uses the address-only constructor even when the caller passed those
        // values explicitly. Create(a, 1) uses the rack form and Create(a, 0, 3) the full form.
        if (rack == 0 && slot == 2)
        {
            return new IPDeviceEndPoint(address);
        }

        if (slot == 2)
        {
            return new IPDeviceEndPoint(address, rack);
        }

        return new IPDeviceEndPoint(address, rack, slot);
    }
}
