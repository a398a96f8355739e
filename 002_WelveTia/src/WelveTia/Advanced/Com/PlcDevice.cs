/*
 * Abstract COM base for a controller device; it holds a Welrator.Advanced.PlcDevice and forwards
 * work to it. Concrete subclasses supply CreateConnection. The value classes reach the inner
 * device through GetWelratorDevice when they read or write through a device. Block and device
 * information come back wrapped together with this wrapper.
 */
using Welrator.Advanced;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[ProgId("IPS7Adv.PlcDevice")]
[Guid("C8094C90-CC6E-4F96-BCD9-2AC1F07DC08B")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Represents a programmable logic controller (PLC) device. This is the base class of WelratorDevice; it cannot be created with New.")]
public abstract class PlcDevice : IPlcDevice
{
	#region Protected Members
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PlcDeviceEndPoint endPoint;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly Welrator.Advanced.PlcDevice welratorDevice;
	#endregion

	public abstract PlcDeviceConnection CreateConnection(bool createNew = true);

	#region Internal Constructors
	internal PlcDevice(Welrator.Advanced.PlcDevice defaultPlcDevice)
	{
		// The inner device is checked before it is stored, and every other member uses
		// welratorDevice without a further check.
		ArgumentGuard.ValidateNotNull(defaultPlcDevice, nameof(defaultPlcDevice), false);
		welratorDevice = defaultPlcDevice;
	}
	#endregion

	#region Public Properties
	public PlcDeviceEndPoint EndPoint
	{
		get => endPoint;
		set
		{
			// A new value is stored only when it differs by !=. The field is set before the inner
			// device gets the matching InnerEndPoint, so assigning the same end point again leaves
			// the inner device untouched.
			if (endPoint != value)
			{
				endPoint = value;
				welratorDevice.EndPoint = endPoint.InnerEndPoint();
			}
		}
	}
	#endregion

	#region Public Methods
	public PlcBlockInfo GetBlock(string operand)
	{
		// An empty operand is rejected before the explicit BlockAddress conversion runs.
		ArgumentGuard.ValidateNotEmpty(operand, nameof(operand));
		return new PlcBlockInfo(welratorDevice.GetBlock((BlockAddress)operand), this);
	}
	public IPlcDeviceInfo GetInfo() => new PlcDeviceInfo(welratorDevice.GetInfo(), this);
	#endregion

	#region Internal Methods
	internal Welrator.Advanced.PlcDevice GetWelratorDevice() => welratorDevice;
	#endregion

	#region Public Overrides
	public override string ToString() => welratorDevice.ToString();
	#endregion
}
