/*
 * Wraps a DateTimeVariable2 so COM clients can read and write one controller DATE_AND_TIME as a
 * DateTime. Values pass to and from the variable without conversion here. Each call either uses
 * the variable's held value or names the connection or device to use. WrapRawValue lets the base
 * class rebuild this wrapper from a raw IPlcVariable.
 */
using Welrator.Advanced;
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[ProgId("IPS7Adv.PlcDateTime")]
[Guid("92693433-C8E1-4A24-946F-05FD502F8E6A")]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
[Description("Represents a PLC value for a Date value (in the PLC a DATE_AND_TIME) at an address.")]
public class PlcDateTime : PlcValue, IPlcDateTime
{
	#region Protected Members
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DateTimeVariable2 dateTimeVariable;
	#endregion

	#region Constructors
	internal PlcDateTime(DateTimeVariable2 defComPlcValue): base(defComPlcValue) => dateTimeVariable = defComPlcValue;
	/// <summary>
	/// Casts the address to PlcValue2 and chains to the other constructor, so one variable object
	/// backs both the base class and the field.
	/// </summary>
	internal PlcDateTime(string address, DateTime value): this(new DateTimeVariable2((PlcValue2)address, value)) {}
	#endregion

	#region Public Properties
	public DateTime Value
	{
		get => dateTimeVariable.GetInitialValue();
		// The setter passes the DateTime to StoreValue and the getter reads GetInitialValue;
		// unlike the methods below, neither takes a connection or device.
		set => dateTimeVariable.StoreValue(value);
	}
	#endregion

	#region Public Methods
	public DateTime GetValueUsingConnection(PlcDeviceConnection connection) => dateTimeVariable.GetValue(connection.InnerConnection());
	public DateTime GetValueUsingDevice(PlcDevice device) => dateTimeVariable.GetValue((IPlcDevice2)device.GetWelratorDevice());
	public void SetValueUsingConnection(PlcDeviceConnection connection, DateTime value) => dateTimeVariable.SetValueOnConnection(connection.InnerConnection(), value);
	public void SetValueUsingDevice(PlcDevice device, DateTime value) => dateTimeVariable.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
	#endregion

	#region Private Methods
	internal override PlcValue WrapRawValue(IPlcVariable defaultStatementBlockValue) => new PlcDateTime((DateTimeVariable2)defaultStatementBlockValue);
	#endregion
}
