/*
 * Wraps a ByteTag so a COM client can read and write one byte at a controller address. The
 * instance keeps only the tag. Each read or write either uses the tag's held value or goes through
 * a PlcDeviceConnection or PlcDevice the caller passes in, so the calls need no set order.
 * WrapRawValue lets the base class turn a raw IPlcVariable back into this wrapper.
 */
using Welrator.Advanced;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[ProgId("IPS7Adv.PlcByte")]
[Guid("86E7179F-0434-437A-95F8-31D3DCDD22BB")]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
[Description("Represents a PLC value for a Byte value (in the PLC a BYTE) at an address.")]
public class PlcByte : PlcValue, IPlcByte
{
	#region Protected Members
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ByteTag byteTag;
	#endregion

	#region Constructors
	internal PlcByte(ByteTag defComPlcValue): base(defComPlcValue) => byteTag = defComPlcValue;
	/// <summary>
	/// Casts the address string to PlcValue2 explicitly and chains to the tag constructor, so the
	/// base class and the field share the same new tag.
	/// </summary>
	internal PlcByte(string address, byte value): this(new ByteTag((PlcValue2)address, value)) {}
	#endregion

	#region Public Properties
	public byte Value
	{
		get => byteTag.GetInitialValue();
		set => byteTag.StoreValue(value);
	}
	#endregion

	#region Public Methods
	public byte GetValueUsingConnection(PlcDeviceConnection connection) => byteTag.GetValue(connection.InnerConnection());
	public byte GetValueUsingDevice(PlcDevice device) => byteTag.GetValue((IPlcDevice2)device.GetWelratorDevice());
	public void SetValueUsingConnection(PlcDeviceConnection connection, byte value) => byteTag.SetValueOnConnection(connection.InnerConnection(), value);
	public void SetValueUsingDevice(PlcDevice device, byte value) => byteTag.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
	#endregion

	#region Private Methods
	internal override PlcValue WrapRawValue(IPlcVariable defaultStatementBlock) => new PlcByte((ByteTag)defaultStatementBlock);
	#endregion
}
