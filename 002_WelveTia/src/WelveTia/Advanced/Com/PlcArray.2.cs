/*
 * An abstract COM base for array values that wraps a PlcArrayData. Value reads and writes the
 * whole local array as object[]. The indexed GetValue and SetValue go through that getter. The
 * connection and device variants read or write the PLC via the connection's dms() context or the
 * native device. Subclasses supply CreateElement to wrap a single element returned by asq.
 */
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[ProgId("IPS7Adv.PlcArray")]
[ClassInterface(ClassInterfaceType.None)]
[Guid("D8CCC52B-08EE-42AD-B025-A5FA5E320F72")]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
public abstract class PlcArray : PlcValue, IPlcArray
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private PlcArrayData arrayData;

	public int Length => arrayData.asp();

	public object[] Value
	{
		get
		{
			return (object[])((NativeValueBase)arrayData).ado();
		}
		set
		{
			((NativeValueBase)arrayData).ado(value);
		}
	}

	internal PlcArray(PlcArrayData data)
		: base(data)
	{
		// The guard runs after base(data) has already received the argument.
		Guard.bqp(data, ResourceStrings2.GetString(-1955382573), false);
		arrayData = data;
	}

	internal PlcArrayData GetArrayData()
	{
		return arrayData;
	}

	public PlcValue GetElement(int index)
	{
		return CreateElement(arrayData.asq(index));
	}

	public object GetValue(int index)
	{
		// Each call fetches the array through the Value getter before indexing.
		return Value.GetValue(index);
	}

	public object[] GetValueUsingConnection(PlcDeviceConnection connection)
	{
		return (object[])((NativeValueBase)arrayData).adn(connection.dms());
	}

	public object[] GetValueUsingDevice(PlcDevice device)
	{
		return (object[])((NativeValueBase)arrayData).adn((NativeDevice)device.GetNativeDevice());
	}

	public void SetValue(int index, object value)
	{
		Value.SetValue(value, index);
	}

	public void SetValueUsingConnection(PlcDeviceConnection connection, [Optional] object[] value)
	{
		// An omitted value selects the call that passes only the connection, while a given array
		// is passed along with it.
		if (value == null)
		{
			((NativeValueBase)arrayData).ado(connection.dms());
		}
		else
		{
			((NativeValueBase)arrayData).adn(connection.dms(), value);
		}
	}

	public void SetValueUsingDevice(PlcDevice device, [Optional] object[] value)
	{
		// Same split as the connection variant, using the native device instead.
		if (value == null)
		{
			((NativeValueBase)arrayData).ado((NativeDevice)device.GetNativeDevice());
		}
		else
		{
			((NativeValueBase)arrayData).adn((NativeDevice)device.GetNativeDevice(), value);
		}
	}

	internal abstract PlcValue CreateElement(NativeValueBase element);
}
