/*
 * A COM-creatable factory that picks the IPDeviceEndPoint constructor matching the arguments
 * given.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[Guid("0834E23A-8B47-49BC-8234-013778D9D7E7")]
[ProgId("IPS7Adv.IPDeviceEndPointFactory")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
public class IPDeviceEndPointFactory : IIPDeviceEndPointFactory
{
	public IPDeviceEndPoint Create(string address, int rack = 0, int slot = 2)
	{
		// Default values select narrower constructors: Create(a) passes only the address and
		// Create(a, 1) passes address and rack. Create(a, 0, 1) uses all three, because the slot
		// differs.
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
