/*
 * Describes one controller block for COM callers. It keeps the block data object and the device it
 * came from and builds the operand once from the block. Exists and Size are read from the block
 * data on each call, and Refresh forwards to the block data's own Load.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("31AAF08F-0B9D-4B06-B257-D340369C80A0")]
[ProgId("IPS7Adv.PlcBlockInfo")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Represents information about a block of a programmable logic controller (PLC). It is returned by PlcDevice.GetBlock and cannot be created with New.")]
public class PlcBlockInfo : IPlcBlockInfo
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPlcDevice _device;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private PlcOperand _operand;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BlockBase _info;

    internal PlcBlockInfo(BlockBase info, IPlcDevice device)
    {
        ArgumentGuard.ValidateNotNull(info, StringTable.GetString(1156720439), false);
        // Both the block data and the device are required, and a null for either throws before any
        // field is set.
        ArgumentGuard.ValidateNotNull(device, StringTable.GetString(1156720309), false);

        _info = info;
        _device = device;
        _operand = new PlcOperand(_info.GetBlock());
    }

    public IPlcDevice Device => _device;

    public bool Exists => _info.HasSize();

    public PlcOperand Operand => _operand;

    public int Size => _info.GetSize();

    internal BlockBase GetCore()
    {
        return _info;
    }

    public void Refresh()
    {
        _info.Load();
    }

    public override string ToString()
    {
        return _info.ToString()!;
    }
}
