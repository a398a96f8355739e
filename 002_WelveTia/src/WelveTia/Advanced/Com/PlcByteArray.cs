/*
 * Wraps a ByteArrayValue2 so COM clients can handle a byte array at a controller address. The
 * array can be handled whole through a connection or device, or element by element in the held
 * array. The base PlcArray builds element wrappers through CreateElement, which yields
 * PlcByte objects over ByteTag elements.
 */
using Welrator.Advanced;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[ProgId("IPS7Adv.PlcByteArray")]
[Guid("DE04AD72-C3C9-4F0A-B9DE-F89663B1B0F0")]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
[Description("Represents a PLC array of Byte values (in the PLC an ARRAY OF BYTE) at an address.")]
public class PlcByteArray : PlcArray, IPlcByteArray
{
	#region Protected Members
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly ByteArrayValue2 byteArray;
	#endregion

	#region Constructors
	internal PlcByteArray(string address, int elementCount): this(new ByteArrayValue2((PlcValue2)address, elementCount)) {}
	internal PlcByteArray(string address, byte[] values): this(new ByteArrayValue2((PlcValue2)address, values)) {}
	private PlcByteArray(ByteArrayValue2 byteArray): base(byteArray) => this.byteArray = byteArray;
	#endregion

	#region Public Properties
	public object Value
	{
		get => byteArray.GetInitialValue();
		// The base ToRawValue converts the COM value first. The cast then accepts only a byte[] or
		// null, and any other result throws InvalidCastException.
		set => byteArray.StoreValue((byte[]?)ToRawValue(value));
	}
	#endregion

	#region Public Methods
	public new PlcByte GetElement(int index) => (PlcByte)base.GetElement(index);
	/// <summary>
	/// This method and SetValue below both index whatever GetInitialValue returns, so an index
	/// outside that array throws.
	/// </summary>
	public byte GetValue(int index) => byteArray.GetInitialValue()[index];
	public byte[] GetValueUsingConnection(PlcDeviceConnection connection) => byteArray.GetValue(connection.InnerConnection());
	public byte[] GetValueUsingDevice(PlcDevice device) => byteArray.GetValue((IPlcDevice2)device.GetWelratorDevice());
	public void SetValue(int index, byte value) => byteArray.GetInitialValue()[index] = value;
	/// <summary>
	/// The ref array is only read and never reassigned, so the caller's variable keeps the same
	/// reference.
	/// </summary>
	public void SetValueUsingConnection(PlcDeviceConnection connection, ref byte[] value) => byteArray.SetValueOnConnection(connection.InnerConnection(), value);
	public void SetValueUsingDevice(PlcDevice device, ref byte[] value) => byteArray.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
	#endregion

	#region Private Methods
	internal override PlcValue CreateElement(IPlcVariable defaultArrayElement) => new PlcByte((ByteTag)defaultArrayElement);
	internal override PlcValue WrapRawValue(IPlcVariable defaultStatementBlockValue) => new PlcByteArray((ByteArrayValue2)defaultStatementBlockValue);
	#endregion
}
