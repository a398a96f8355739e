/*
 * Wraps a PlcAddress2 for COM. The operand is built once from the address's area when the wrapper
 * is made. Bit, byte, operand number and the type values are read from the inner address on each
 * call. Enum values are converted by cast, so the COM and native enums must share their numeric
 * values.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("7047A555-D768-4E65-8C29-24AE17EB7B47")]
[ProgId("IPS7Adv.PlcAddress")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Represents an address that identifies a data area of a programmable logic controller (PLC), for example \"DB1.DBW 0\".")]
public class PlcAddress : IPlcAddress
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcOperand _operand;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcAddress2 _wAddress;

    internal PlcAddress(PlcAddress2 inner)
    {
        ArgumentGuard.ValidateNotNull(inner, StringTable.GetString(1156720439), false);

        _wAddress = inner;
        // The operand is created once here, and Operand returns this same instance each time.
        _operand = new PlcOperand(_wAddress.GetArea());
    }

    internal PlcAddress(PlcOperand operand, PlcRawType plcRawType, int byteNumber)
    {
        _wAddress = new PlcAddress2(operand.GetNativeOperand(), (global::Welrator.Advanced.PlcRawType)plcRawType, byteNumber);
        _operand = new PlcOperand(_wAddress.GetArea());
    }

    internal PlcAddress(PlcOperand operand, PlcRawType plcRawType, int byteNumber, int bitNumber)
    {
        _wAddress = new PlcAddress2(operand.GetNativeOperand(), (global::Welrator.Advanced.PlcRawType)plcRawType, byteNumber, bitNumber);
        _operand = new PlcOperand(_wAddress.GetArea());
    }

    public int BitNumber => _wAddress.GetBitIndex();

    public int ByteNumber => _wAddress.GetByteOffset();

    public PlcOperand Operand => _operand;

    public int OperandNumber => _wAddress.GetAreaNumber();

    public PlcOperandType OperandType => (PlcOperandType)_wAddress.GetAreaType();

    public PlcRawType RawType => (PlcRawType)_wAddress.GetDataType();

    internal PlcAddress2 GetCore()
    {
        return _wAddress;
    }

    public override int GetHashCode()
    {
        return _wAddress.GetHashCode();
    }

    /// <summary>
    /// Returns a new wrapper around the address that the inner Offset produces, with byte and bit
    /// offsets defaulting to 0.
    /// </summary>
    public PlcAddress Offset(int operandNumber, int byteNumber = 0, int bitNumber = 0)
    {
        return new PlcAddress(_wAddress.Offset(operandNumber, byteNumber, bitNumber));
    }

    /// <summary>
    /// DispId 0 makes this the default member for COM late binding, so a script that uses the
    /// object where text is expected gets this string. With no arguments, the result uses the full
    /// form in the default standard.
    /// </summary>
    [DispId(0)]
    public string ToString(PlcOperandStandard standard = PlcOperandStandard.Siemens, PlcAddressFormat format = PlcAddressFormat.FullQualified)
    {
        return _wAddress.Format((NativeStandard)standard, (PlcAddressFormatCode)format);
    }
}
