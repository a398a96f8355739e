/*
 * A COM-creatable factory for PlcAddress values, choosing the bit form only when a bit number is
 * given.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ProgId("IPS7Adv.PlcAddressFactory")]
[Guid("02C60576-C582-4F5F-9264-9DE727F17CE2")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
public class PlcAddressFactory : IPlcAddressFactory
{
	public PlcAddress Create(PlcOperand operand, PlcRawType rawType, int byteNumber, int bitNumber = -1)
	{
		// -1 stands for no bit, so a byte-level address is created.
		if (bitNumber == -1)
		{
			return new PlcAddress(operand, rawType, byteNumber);
		}
		return new PlcAddress(operand, rawType, byteNumber, bitNumber);
	}
}
