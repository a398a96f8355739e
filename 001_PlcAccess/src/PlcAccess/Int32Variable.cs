/*
 * Reads and writes one 32-bit signed integer on a device. Constructors taking a PlcTarget wrap it
 * with PlcInt32Type.Of, and those without a value start at 0; all of them end in the base
 * constructors.
 */
using WelveTia.Advanced;

namespace PlcAccess;

internal sealed class Int32Variable : PlcVariable<int>
{
    public Int32Variable(PlcTarget target)
        : this(target, 0)
    {
    }

    public Int32Variable(PlcInt32Type type)
        : this(type, 0)
    {
    }

    public Int32Variable(PlcTarget target, int value)
        : this(PlcInt32Type.Of(target), value)
    {
    }

    public Int32Variable(PlcInt32Type type, int value)
        : base(type, value)
    {
    }

    public Int32Variable(PlcTarget target, PlcIdentifier name)
        : this(target, name, 0)
    {
    }

    public Int32Variable(PlcInt32Type type, PlcIdentifier name)
        : this(type, name, 0)
    {
    }

    public Int32Variable(PlcTarget target, PlcIdentifier name, int value)
        : this(PlcInt32Type.Of(target), name, value)
    {
    }

    public Int32Variable(PlcInt32Type type, PlcIdentifier name, int value)
        : base(type, name, value)
    {
    }

    /// <summary>
    /// The value read is stored before it is returned, so Value matches the device after a read.
    /// </summary>
    protected override int ReadFromDevice(PlcDeviceConnection connection)
    {
        Value = connection.ReadInt32((PlcInt32Type)(object)Type);
        return Value;
    }

    /// <summary>
    /// The copy keeps Name and the current Value and changes only the address.
    /// </summary>
    protected override IPlcValue CreateRelocated(PlcAddress address)
    {
        return new Int32Variable((PlcTarget)address, Name, Value);
    }

    protected override void WriteToDevice(PlcDeviceConnection connection, int value)
    {
        // Value is updated only after WriteInt32 returns, so an exception leaves the old value in
        // place.
        connection.WriteInt32((PlcInt32Type)(object)Type, value);
        Value = value;
    }
}
