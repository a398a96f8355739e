/*
 * Describes one PLC block for COM, wrapping a DeviceAddressBinding together with the device it
 * belongs to. Exists and Size are read from the binding on each access, and Referesh resets it.
 * The operand is fixed at construction from the binding's destination.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ClassInterface(ClassInterfaceType.None)]
[ProgId("IPS7Adv.PlcBlockInfo")]
[ComVisible(true)]
[Guid("31AAF08F-0B9D-4B06-B257-D340369C80A0")]
public class PlcBlockInfo : IPlcBlockInfo
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private IPlcDevice device;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PlcOperand operand;

	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private DeviceAddressBinding block;

	public IPlcDevice Device => device;

	/// <summary>
	/// Exists maps to IsComplete() and Size to GetProgress() on the binding.
	/// </summary>
	public bool Exists => block.IsComplete();

	public PlcOperand Operand => operand;

	public int Size => block.GetProgress();

	internal PlcBlockInfo(DeviceAddressBinding block, IPlcDevice device)
	{
		Guard.bqp(block, ResourceStrings2.GetString(-1955382573), false);
		Guard.bqp(device, ResourceStrings2.GetString(-1955382730), false);
		this.block = block;
		this.device = device;
		// Taken once here, so later changes to the binding's destination are not reflected in
		// Operand.
		operand = new PlcOperand(this.block.GetDestination());
	}

	internal DeviceAddressBinding GetBlockData()
	{
		return block;
	}

	public void Referesh()
	{
		block.Reset();
	}

	public override string ToString()
	{
		return block.ToString();
	}
}
