/// <summary>
/// Describes the PLC date-and-time data type: one lazily created shared descriptor, address-bound
/// descriptors built through TagDescriptor.Create, a range from 1990 to the end of 2089, and
/// PlcDateTimeVariable wrappers made by CreateDescriptor.
/// </summary>
internal sealed class DateTimeType : DataType
{
    private static DateTimeType instance;

    internal DateTimeType(Context context) : base(context)
    {
    }

    public static readonly System.DateTime MaxDateTime = new System.DateTime(2089, 12, 31, 23, 59, 59, 999);

    public static readonly System.DateTime MinDateTime = new System.DateTime(1990, 1, 1, 0, 0, 0, 0);

    private static object syncRoot = new object();

    public static DateTimeType GetInstance()
    {
        lock (syncRoot)
        {
            if (instance == null)
            {
                // Under the lock the shared descriptor is built once; later calls from any thread
                // return that same object.
                instance = (DateTimeType)(object)TagDescriptor.Create(PlcValueType.DateTime, typeof(System.DateTime));
            }
        }

        return instance;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override object GetDefaultValue()
    {
        // A new value starts at the lower range bound, 1 January 1990, not at DateTime.MinValue.
        return MinDateTime;
    }

    public static DateTimeType Create(Address address)
    {
        return (DateTimeType)(object)TagDescriptor.Create(PlcValueType.DateTime, typeof(System.DateTime), address);
    }

    public static DateTimeType Create(Address address, TagName name)
    {
        return (DateTimeType)(object)TagDescriptor.Create(PlcValueType.DateTime, typeof(System.DateTime), address, name);
    }

    public override ITypedItem CreateDescriptor()
    {
        return new PlcDateTimeVariable(this);
    }
}
