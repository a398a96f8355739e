/*
 * Creates the typed PLC arrays for COM callers, with one method per element type in two forms: an
 * address with a length, or an address with initial values. Each method passes its arguments on to
 * the array's internal constructor, which turns the address string into a PlcValue2 by explicit
 * conversion.
 */
using System.ComponentModel;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("EFD23CA6-6BD0-4788-9F22-253781F1C331")]
[ProgId("IPS7Adv.PlcArrayFactory")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Creates PLC arrays such as PlcInt32Array. COM has no constructors with parameters; this class replaces them.")]
public class PlcArrayFactory : IPlcArrayFactory
{
    public PlcBooleanArray CreateBooleanArray(string address, int length)
    {
        return new PlcBooleanArray(address, length);
    }

    /// <summary>
    /// The values arrive as a ref parameter but are only passed on, and this method never reassigns
    /// them.
    /// </summary>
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

    /// <summary>
    /// Characters arrive as strings and are converted by ValueConverter.StringsToChars before the
    /// constructor runs, so a failure in that conversion happens before the address is used.
    /// </summary>
    public PlcCharArray CreateCharArrayUsingValues(string address, ref string[] values)
    {
        return new PlcCharArray(address, ValueConverter.StringsToChars(values));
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

    /// <summary>
    /// PlcRealArray takes float values, while PlcDoubleArray takes double values.
    /// </summary>
    public PlcRealArray CreateRealArray(string address, int length)
    {
        return new PlcRealArray(address, length);
    }

    public PlcRealArray CreateRealArrayUsingValues(string address, ref float[] values)
    {
        return new PlcRealArray(address, values);
    }
}
