/*
 * Wraps a BoolTag for COM. Value works on the tag's own value through GetInitialValue and
 * StoreValue. The UsingConnection and UsingDevice methods read or write through a connection
 * or device. The string constructor converts the address to a PlcValue2 by explicit cast.
 */
using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.InteropServices;
using Welrator.Advanced;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("F715F8BF-724B-4640-890C-EAF490A66C71")]
[ProgId("IPS7Adv.PlcBoolean")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Represents a PLC value for a Boolean value (in the PLC a BOOL) at an address.")]
[ComSourceInterfaces(typeof(IPlcValueEvents))]
public class PlcBoolean : PlcValue, IPlcBoolean
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private BoolTag _tag;

    internal PlcBoolean(BoolTag item) : base(item)
    {
        _tag = item;
    }

    internal PlcBoolean(string address, bool value) : this(new BoolTag((PlcValue2)address, value))
    {
    }

    public bool Value
    {
        get => _tag.GetInitialValue();
        set => _tag.StoreValue(value);
    }

    public bool GetValueUsingConnection(PlcDeviceConnection connection)
    {
        return _tag.GetValue(connection.InnerConnection());
    }

    public bool GetValueUsingDevice(PlcDevice device)
    {
        // The device's native object is cast to IPlcDevice2, and the write method below uses the
        // same cast.
        return _tag.GetValue((IPlcDevice2)device.GetWelratorDevice());
    }

    public void SetValueUsingConnection(PlcDeviceConnection connection, bool value)
    {
        _tag.SetValueOnConnection(connection.InnerConnection(), value);
    }

    public void SetValueUsingDevice(PlcDevice device, bool value)
    {
        _tag.SetValueOn((IPlcDevice2)device.GetWelratorDevice(), value);
    }

    /// <summary>
    /// The variable is cast to BoolTag, so only a BoolTag can be wrapped here and any other type
    /// throws InvalidCastException.
    /// </summary>
    internal override PlcValue WrapRawValue(IPlcVariable item)
    {
        return new PlcBoolean((BoolTag)item);
    }
}
