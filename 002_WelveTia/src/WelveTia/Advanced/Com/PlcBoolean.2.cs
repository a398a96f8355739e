/*
 * A COM Boolean value wrapping a NativeBooleanHandle. Value reads and writes the local value; the
 * connection and device variants go to the PLC through the connection's dms() context or the
 * native device. Wrap builds a new PlcBoolean around another handle of the same kind.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ProgId("IPS7Adv.PlcBoolean")]
[Guid("F715F8BF-724B-4640-890C-EAF490A66C71")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
public class PlcBoolean : PlcValue, IPlcBoolean
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private NativeBooleanHandle booleanHandle;

	internal PlcBoolean(NativeBooleanHandle handle)
		: base(handle)
	{
		// The handle is kept in its typed form so members need no cast from the base value.
		booleanHandle = handle;
	}

	internal PlcBoolean(string address, bool value)
		: this(new NativeBooleanHandle((Address)address, value))
	{
	}

	public bool Value
	{
		get
		{
			return booleanHandle.ado();
		}
		set
		{
			booleanHandle.ado(value);
		}
	}

	public bool GetValueUsingConnection(PlcDeviceConnection connection)
	{
		return booleanHandle.adn(connection.dms());
	}

	public bool GetValueUsingDevice(PlcDevice device)
	{
		return booleanHandle.adn((NativeDevice)device.GetNativeDevice());
	}

	public void SetValueUsingConnection(PlcDeviceConnection connection, bool value)
	{
		booleanHandle.adn(connection.dms(), value);
	}

	public void SetValueUsingDevice(PlcDevice device, bool value)
	{
		booleanHandle.adn((NativeDevice)device.GetNativeDevice(), value);
	}

	internal override PlcValue Wrap(NativeValueBase value)
	{
		// The cast throws InvalidCastException when the value is not a NativeBooleanHandle.
		return new PlcBoolean((NativeBooleanHandle)(object)value);
	}
}
