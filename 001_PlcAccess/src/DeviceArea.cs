/// <summary>
/// Describes a PLC data area of REAL values, whose buffer is a float array of the area's length and
/// whose view is a RealArrayTag over it.
/// </summary>
internal sealed class DeviceArea : BufferBase
{
    internal DeviceArea(Context rParent) : base(rParent)
    {
    }

    public override object CreateBuffer()
    {
        // A new array sized by GetLength is returned on every call.
        return new float[GetLength()];
    }

    public static DeviceArea Create(int nWordLenght)
    {
        // The cast expects CreateTag, given Real and float, to return a DeviceArea.
        return (DeviceArea)TagDescriptor.CreateTag(PlcValueType.Real, typeof(float), nWordLenght);
    }

    public static DeviceArea Create(Address rParent, int nWordLenght)
    {
        return (DeviceArea)TagDescriptor.CreateTag(PlcValueType.Real, typeof(float), rParent, nWordLenght);
    }

    public static DeviceArea Create(Address rParent, TagName rName, int nWordLenght)
    {
        return (DeviceArea)TagDescriptor.CreateTag(PlcValueType.Real, typeof(float), rParent, rName, nWordLenght);
    }

    public override ITypedItem CreateView()
    {
        // The view is built over this area and not over a copy.
        return new RealArrayTag(this);
    }
}
