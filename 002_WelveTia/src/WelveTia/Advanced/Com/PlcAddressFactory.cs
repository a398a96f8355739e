/*
 * Builds a PlcAddress for COM callers from an operand, raw type and byte number, with an optional
 * bit number.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("02C60576-C582-4F5F-9264-9DE727F17CE2")]
[ProgId("IPS7Adv.PlcAddressFactory")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Creates PlcAddress objects from their parts. COM has no constructors with parameters; this class replaces them.")]
public class PlcAddressFactory : IPlcAddressFactory
{
    public PlcAddress Create(PlcOperand operand, PlcRawType rawType, int byteNumber, int bitNumber = -1)
    {
        // A value of -1 means no bit number and selects the constructor without one. Create(op, t,
        // 4) passes no bit, while Create(op, t, 4, 1) passes bit 1.
        if (bitNumber == -1)
        {
            return new PlcAddress(operand, rawType, byteNumber);
        }

        return new PlcAddress(operand, rawType, byteNumber, bitNumber);
    }
}
