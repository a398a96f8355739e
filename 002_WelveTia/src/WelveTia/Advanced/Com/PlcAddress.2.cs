/*
 * Wraps an AccessContext for COM. Byte, bit and operand numbers and the operand and raw types are
 * read from it on each access. The PlcOperand is built once at construction from the context's
 * ajg(). Offset returns a new PlcAddress and leaves this one unchanged. ToString formats through
 * the context's aje, with the standard and format enums cast to their native counterparts.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ProgId("IPS7Adv.PlcAddress")]
[ComVisible(true)]
[Guid("7047A555-D768-4E65-8C29-24AE17EB7B47")]
[ClassInterface(ClassInterfaceType.None)]
public class PlcAddress : IPlcAddress
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PlcOperand operand;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private AccessContext internalAddress;

	public int BitNumber => internalAddress.aje();

	public int ByteNumber => internalAddress.ajf();

	public PlcOperand Operand => operand;

	public int OperandNumber => internalAddress.ajh();

	public PlcOperandType OperandType => (PlcOperandType)internalAddress.aji();

	public PlcRawType RawType => (PlcRawType)internalAddress.ajk();

	internal PlcAddress(AccessContext address)
	{
		Guard.bqp(address, ResourceStrings2.GetString(-1955382573), false);
		internalAddress = address;
		// The operand is taken from the stored context rather than from an argument, so it matches
		// what the context reports.
		operand = new PlcOperand(internalAddress.ajg());
	}

	internal PlcAddress(PlcOperand operand, PlcRawType rawType, int byteNumber)
	{
		internalAddress = new AccessContext(operand.dno(), (Welrator.Advanced.PlcRawType)rawType, byteNumber);
		this.operand = new PlcOperand(internalAddress.ajg());
	}

	internal PlcAddress(PlcOperand operand, PlcRawType rawType, int byteNumber, int bitNumber)
	{
		internalAddress = new AccessContext(operand.dno(), (Welrator.Advanced.PlcRawType)rawType, byteNumber, bitNumber);
		this.operand = new PlcOperand(internalAddress.ajg());
	}

	internal AccessContext GetInternal()
	{
		return internalAddress;
	}

	public override int GetHashCode()
	{
		// The hash comes from the wrapped context, so wrappers around the same context hash alike.
		return ((object)internalAddress).GetHashCode();
	}

	public PlcAddress Offset(int operandNumber, int byteNumber = -1, int bitNumber = -1)
	{
		// A -1 means the argument was not given: Offset(3) uses the one-argument form and
		// Offset(3, 4) the two-argument form. Offset(3, -1, 5) still reaches the three-argument
		// form, with -1 as the byte number.
		if (byteNumber == -1 && bitNumber == -1)
		{
			return new PlcAddress(internalAddress.aje(operandNumber));
		}
		if (bitNumber == -1)
		{
			return new PlcAddress(internalAddress.aje(operandNumber, byteNumber));
		}
		return new PlcAddress(internalAddress.aje(operandNumber, byteNumber, bitNumber));
	}

	/// <summary>
	/// A DispId of 0 makes this the default member for COM clients using late binding.
	/// </summary>
	[DispId(0)]
	public string ToString(PlcOperandStandard standard = PlcOperandStandard.Siemens, PlcAddressFormat format = PlcAddressFormat.FullQualified)
	{
		return internalAddress.aje((PatternKind)standard, (PlcAddressFormatCode)format);
	}
}
