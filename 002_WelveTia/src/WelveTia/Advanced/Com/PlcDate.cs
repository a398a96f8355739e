/*
 * Wraps a DateTag so COM clients can read and write one controller DATE as a DateTime. This class
 * does no conversion of its own: the DateTime passes straight to and from the tag. Reads and
 * writes either use the tag's held value or go through a connection or device given on each call.
 * WrapRawValue lets the base class rebuild the wrapper from a raw IPlcVariable.
 */
using Welrator.Advanced;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[ProgId("IPS7Adv.PlcDate")]
[Guid("20FC44E6-93AF-43B0-AEE2-4F63526FEA48")]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
[Description("Represents a PLC value for a Date value (in the PLC a DATE) at an address.")]
public class PlcDate : PlcValue, IPlcDate
{
	#region Protected Members
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DateTag dateTag;
	#endregion

	#region Constructors
	internal PlcDate(DateTag defComPlcValue): base(defComPlcValue) => dateTag = defComPlcValue;
	/// <summary>
	/// The address string is cast to PlcValue2, and the initial DateTime is stored in the new tag
	/// that the base class and the field then share.
	/// </summary>
	internal PlcDate(string address, DateTime value): this(new DateTag((PlcValue2)address, value)) {}
	#endregion

	#region Public Properties
	public DateTime Value
	{
		get => dateTag.GetInitialValue();
		set => dateTag.StoreValue(value);
	}
	#endregion

	#region Public Methods
	public DateTime GetValueUsingConnection(PlcDeviceConnection connection) => dateTag.GetValue(connection.InnerConnection());
	public DateTime GetValueUsingDevice(PlcDevice device) => dateTag.GetValue((IPlcDevice2)device.GetWelratorDevice());
	public void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value) => dateTag.SetValueOnConnection(connection.InnerConnection(), value);
	public void SetValueUsingDevice(PlcDevice device, DateTime value) => dateTag.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
	#endregion

	#region Private Methods
	internal override PlcValue WrapRawValue(IPlcVariable defaultStatementBlock) => new PlcDate((DateTag)defaultStatementBlock);
	#endregion
}
