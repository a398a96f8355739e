/*
 * A COM-creatable factory that offers two methods per element type: one sizes an array by length,
 * the other fills it from given values. For a Char array the strings are first turned into
 * characters by PlcCharArray.ToCharArray.
 */
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ProgId("IPS7Adv.PlcArrayFactory")]
[Guid("EFD23CA6-6BD0-4788-9F22-253781F1C331")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
public class PlcArrayFactory : IPlcArrayFactory
{
	public PlcBooleanArray CreateBooleanArray(string address, int length)
	{
		return new PlcBooleanArray(address, length);
	}

	public PlcBooleanArray CreateBooleanArrayUsingValues(string address, ref bool[] values)
	{
		return new PlcBooleanArray(address, values);
	}

	public PlcByteArray CreateByteArray(string address, int length)
	{
		return new PlcByteArray(address, length);
	}

	public PlcByteArray CreateByteArrayUsingValues(string address, ref byte[] values)
	{
		return new PlcByteArray(address, values);
	}

	public PlcCharArray CreateCharArray(string address, int length)
	{
		return new PlcCharArray(address, length);
	}

	public PlcCharArray CreateCharArrayUsingValues(string address, ref string[] values)
	{
		// Strings arrive from COM and are converted, since values here are given as strings rather
		// than characters.
		return new PlcCharArray(address, PlcCharArray.ToCharArray(values));
	}

	public PlcDoubleArray CreateDoubleArray(string address, int length)
	{
		return new PlcDoubleArray(address, length);
	}

	public PlcDoubleArray CreateDoubleArrayUsingValues(string address, ref double[] values)
	{
		return new PlcDoubleArray(address, values);
	}

	public PlcInt16Array CreateInt16Array(string address, int length)
	{
		return new PlcInt16Array(address, length);
	}

	public PlcInt16Array CreateInt16ArrayUsingValues(string address, ref short[] values)
	{
		return new PlcInt16Array(address, values);
	}

	public PlcInt32Array CreateInt32Array(string address, int length)
	{
		return new PlcInt32Array(address, length);
	}

	public PlcInt32Array CreateInt32ArrayUsingValues(string address, ref int[] values)
	{
		return new PlcInt32Array(address, values);
	}

	public PlcRealArray CreateRealArray(string address, int length)
	{
		return new PlcRealArray(address, length);
	}

	public PlcRealArray CreateRealArrayUsingValues(string address, ref float[] values)
	{
		return new PlcRealArray(address, values);
	}
}
