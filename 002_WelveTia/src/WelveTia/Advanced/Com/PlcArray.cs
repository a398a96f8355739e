/*
 * Forms the shared base of the COM array wrappers around an IPlcElementList that is also used as
 * an IPlcVariable. Values leave as object arrays, with each element passed through
 * FromElementValue. Values arrive through ToRawValue, which builds an array of the list's CLR
 * element type and converts each element with ToElementValue. A failed conversion becomes an
 * ArgumentException naming the index, the value and the element type. Subclasses supply
 * CreateElement to wrap single elements.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Welrator.Advanced;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("D8CCC52B-08EE-42AD-B025-A5FA5E320F72")]
[ProgId("IPS7Adv.PlcArray")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Represents an array of values stored in a programmable logic controller (PLC). This is the base class of the PLC array types such as PlcInt32Array; it cannot be created with New.")]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
public abstract class PlcArray : PlcValue, IPlcArray
{
    /// <summary>
    /// The same object is cast to IPlcVariable to read and store the whole array, and used as a
    /// list for Length and single elements.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private IPlcElementList _elements;

    internal abstract PlcValue CreateElement(IPlcVariable item);

    internal PlcArray(IPlcElementList item) : base(item)
    {
        ArgumentGuard.ValidateNotNull(item, StringTable.GetString(1156720439), false);
        _elements = item;
    }

    public int Length => _elements.GetCount();

    public object Value
    {
        get => ToObjectArray(((IPlcVariable)_elements).GetInitialValue());
        set => ((IPlcVariable)_elements).StoreValue(ToRawValue(value));
    }

    internal IPlcElementList GetCore()
    {
        return _elements;
    }

    public PlcValue GetElement(int index)
    {
        return CreateElement(_elements.GetItem(index));
    }

    public object GetValue(int index)
    {
        return FromElementValue(((Array)((IPlcVariable)_elements).GetInitialValue()).GetValue(index)!);
    }

    public object[] GetValueUsingConnection(PlcDeviceConnection connection)
    {
        return ToObjectArray(((IPlcVariable)_elements).GetValue(connection.InnerConnection()));
    }

    public object[] GetValueUsingDevice(PlcDevice device)
    {
        return ToObjectArray(((IPlcVariable)_elements).GetValue((IPlcDevice2)device.GetWelratorDevice()));
    }

    /// <summary>
    /// Converts the value and writes it into the array that GetInitialValue returns, and no
    /// StoreValue call follows. An index outside that array throws from Array.SetValue.
    /// </summary>
    public void SetValue(int index, object value)
    {
        SetElement((Array)((IPlcVariable)_elements).GetInitialValue(), index, value, index);
    }

    internal virtual object ToElementValue(object item)
    {
        return ValueConverter.ChangeType(item, _elements.Type.GetClrType().GetElementType()!);
    }

    internal override object ToRawValue(object item)
    {
        // The source lower bound is kept: a COM array with bounds 1 to 3 is copied to destination
        // indexes 0 to 2, and a conversion error reports source index 1, 2 or 3. Values that are
        // not arrays go to the base conversion.
        if (item is Array array)
        {
            var destinationArray = Array.CreateInstance(_elements.Type.GetClrType().GetElementType()!, array.Length);
            var lower = array.GetLowerBound(0);

            for (var index = 0; index < array.Length; index++)
            {
                SetElement(destinationArray, index, array.GetValue(lower + index)!, lower + index);
            }

            return destinationArray;
        }

        return base.ToRawValue(item);
    }

    internal virtual object FromElementValue(object item)
    {
        return ValueConverter.ToCompatibleValue(item);
    }

    /// <summary>
    /// Short, int and char get fixed names from StringTable, and any other type uses its CLR name,
    /// for example Double for double.
    /// </summary>
    private static string GetTypeDisplayName(System.Type type)
    {
        if (type == typeof(short))
        {
            return StringTable.GetString(1156720338);
        }

        if (type == typeof(int))
        {
            return StringTable.GetString(1156720348);
        }

        if (type == typeof(char))
        {
            return StringTable.GetString(1156720329);
        }

        return type.Name;
    }

    private void SetElement(Array array, int destinationIndex, object value, int valueIndex)
    {
        try
        {
            array.SetValue(ToElementValue(value), destinationIndex);
        }
        catch (Exception ex) when (ex is InvalidCastException || ex is FormatException || ex is OverflowException)
        {
            throw new ArgumentException(string.Format(StringTable.GetString(1156720372), valueIndex, value, GetTypeDisplayName(array.GetType().GetElementType()!)), StringTable.GetString(1156718909), ex);
        }
    }

    /// <summary>
    /// The result is a new zero-based object array of the same length, with each element passed
    /// through FromElementValue.
    /// </summary>
    private object[] ToObjectArray(object array)
    {
        var a = (Array)array;
        var values = new object[a.Length];

        for (var index = 0; index < a.Length; index++)
        {
            values[index] = FromElementValue(a.GetValue(index)!);
        }

        return values;
    }
}
