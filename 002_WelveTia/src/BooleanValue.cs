/*
 * Boolean tag value type built through PlcTag.Create with the Bool data type. GetShared lazily
 * creates one shared instance under a lock, so concurrent first calls get the same object.
 */
using System.Runtime.CompilerServices;

internal sealed class BooleanValue : PlcValueType
{
    private static BooleanValue shared;

    internal BooleanValue(TagDescriptor descriptor)
        : base(descriptor)
    {
    }

    private static object sharedLock = new object();

    public static BooleanValue GetShared()
    {
        lock (sharedLock)
        {
            // Created on the first call only; later calls return the cached instance.
            if (shared == null)
            {
                shared = (BooleanValue)(object)PlcTag.Create(PlcDataType.Bool, typeof(bool));
            }
        }

        return shared;
    }

    /// <summary>
    /// The default value for a new boolean is false, returned boxed.
    /// </summary>
    [SpecialName]
    public override object CreateInstance()
    {
        return false;
    }

    public static BooleanValue Create28(PlcValue2 value)
    {
        return (BooleanValue)(object)PlcTag.Create(PlcDataType.Bool, typeof(bool), value);
    }

    public static BooleanValue CreateWithOptions(PlcValue2 value, TrimmedName name)
    {
        return (BooleanValue)(object)PlcTag.Create(PlcDataType.Bool, typeof(bool), value, name);
    }

    public override ITyped GetTypeInfo()
    {
        return new BoolTag(this);
    }
}
