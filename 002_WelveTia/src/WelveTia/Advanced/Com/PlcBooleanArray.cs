/*
 * Wraps a BoolView for COM and hides the base PlcArray members with bool-typed ones, so callers
 * get and pass bool arrays instead of object arrays. The private constructor hands the same view
 * to the base class as its element list and also keeps it typed in _view.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Welrator.Advanced;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("005FBDF2-57E7-4F9D-A3CB-B247F9C57541")]
[ProgId("IPS7Adv.PlcBooleanArray")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Represents a PLC array of Boolean values (in the PLC an ARRAY OF BOOL) at an address.")]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
public class PlcBooleanArray : PlcArray, IPlcBooleanArray
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BoolView _view;

    internal PlcBooleanArray(string address, int length) : this(new BoolView((PlcValue2)address, length))
    {
    }

    internal PlcBooleanArray(string address, bool[] values) : this(new BoolView((PlcValue2)address, values))
    {
    }

    private PlcBooleanArray(BoolView item) : base(item)
    {
        _view = item;
    }

    public new object Value
    {
        get => _view.GetInitialValue();
        // Uses the base ToRawValue, so arrays with any lower bound and values that convert to bool
        // are accepted, and a failed conversion raises the indexed ArgumentException.
        set => _view.StoreValue((bool[])ToRawValue(value));
    }

    public new PlcBoolean GetElement(int index)
    {
        return (PlcBoolean)base.GetElement(index);
    }

    public new bool GetValue(int index)
    {
        return _view.GetInitialValue()[index];
    }

    public new bool[] GetValueUsingConnection(PlcDeviceConnection connection)
    {
        return _view.GetValue(connection.InnerConnection());
    }

    public new bool[] GetValueUsingDevice(PlcDevice device)
    {
        return _view.GetValue((IPlcDevice2)device.GetWelratorDevice());
    }

    /// <summary>
    /// Sets the element in the array that GetInitialValue returns, and an index outside that array
    /// throws IndexOutOfRangeException.
    /// </summary>
    public new void SetValue(int index, bool value)
    {
        _view.GetInitialValue()[index] = value;
    }

    public void SetValueUsingConnection(PlcDeviceConnection connection, ref bool[] value)
    {
        _view.SetValueOnConnection(connection.InnerConnection(), value);
    }

    public void SetValueUsingDevice(PlcDevice device, ref bool[] value)
    {
        _view.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
    }

    /// <summary>
    /// This method and WrapRawValue cast to BoolTag and BoolView. GetElement relies on
    /// CreateElement returning a PlcBoolean.
    /// </summary>
    internal override PlcValue CreateElement(IPlcVariable item)
    {
        return new PlcBoolean((BoolTag)item);
    }

    internal override PlcValue WrapRawValue(IPlcVariable item)
    {
        return new PlcBooleanArray((BoolView)item);
    }
}
