/// <summary>
/// Describes the PLC S5Time data type for TimeSpan values: one lazily created shared descriptor,
/// address-bound descriptors made through TagDescriptor.Create, a range from zero to 2 h 46 min 30
/// s, and PlcTimeSpanVariable wrappers made by CreateDescriptor.
/// </summary>
internal sealed class TimeSpanType : DataType
{
    private static TimeSpanType instance;

    internal TimeSpanType(Context context) : base(context)
    {
    }

    /// <summary>
    /// 2 h 46 min 30 s is 9990 seconds, the upper bound this type publishes.
    /// </summary>
    public static readonly System.TimeSpan MaxTimeSpan = new System.TimeSpan(0, 2, 46, 30, 0);

    public static readonly System.TimeSpan MinTimeSpan = new System.TimeSpan(0, 0, 0, 0, 0);

    private static object syncRoot = new object();

    public static TimeSpanType GetInstance()
    {
        lock (syncRoot)
        {
            if (instance == null)
            {
                // Built once under the lock; every later call returns the same object.
                instance = (TimeSpanType)(object)TagDescriptor.Create(PlcValueType.S5Time, typeof(System.TimeSpan));
            }
        }

        return instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetDefaultValue()
    {
        return MinTimeSpan;
    }

    public static TimeSpanType Create(Address address)
    {
        return (TimeSpanType)(object)TagDescriptor.Create(PlcValueType.S5Time, typeof(System.TimeSpan), address);
    }

    public static TimeSpanType Create(Address address, TagName name)
    {
        return (TimeSpanType)(object)TagDescriptor.Create(PlcValueType.S5Time, typeof(System.TimeSpan), address, name);
    }

    public override ITypedItem CreateDescriptor()
    {
        return new PlcTimeSpanVariable(this);
    }
}
