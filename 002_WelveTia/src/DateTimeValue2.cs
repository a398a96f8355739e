using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Date and Time s5 type, ranging from 01-01-1990 to 31-12-2089.
/// </summary>
internal sealed class DateTimeValue2 : DeviceSessionBase
{
    /// <summary>
    /// Shared descriptor, created lazily on first GetInstance call.
    /// </summary>
    private static DateTimeValue2 instance;

    internal DateTimeValue2(ExpressionHost host) : base(host)
    {
    }

    /// <summary>
    /// The s5 active date, the maximum date that you can go.
    /// </summary>
    public static readonly DateTime MaxDate = new DateTime(2089, 12, 31, 23, 59, 59, 999);

    /// <summary>
    /// The s5 first date 1/1/1990.
    /// </summary>
    public static readonly DateTime Epoch = new DateTime(0x7c6, 1, 1, 0, 0, 0, 0);

    private static object lockey = new object();

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>A Singleton instance of the Date and time S5</returns>
    public static DateTimeValue2 GetInstance()
    {
        // The lock keeps concurrent first calls from creating two instances.
        lock (lockey)
        {
            if (instance == null)
            {
                instance = (DateTimeValue2) Address2.ddw(DataType.DateTime, typeof(DateTime));
            }
        }
        // Read outside the lock; the field is only ever set once, from null.
        return instance;
    }

    /// <summary>
    /// Gets the first value of this s5 type.
    /// </summary>
    /// <returns>the first value for this type</returns>
    [SpecialName]
    public override object DefaultValue()
    {
        // The epoch is used as the default because it is the lowest value in the range.
        return Epoch;
    }

    /// <summary>
    /// Gets a typed instance of the Date and time S5 for the given address.
    /// </summary>
    /// <param name="address">The source address.</param>
    /// <returns>A new instance of the s5 type</returns>
    public static DateTimeValue2 Create(Address address)
    {
        return (DateTimeValue2) Address2.ddw(DataType.DateTime, typeof(DateTime), address);
    }

    /// <summary>
    /// Gets a typed instance of the Date and time S5 for the given address and key.
    /// </summary>
    /// <param name="address">The source address.</param>
    /// <param name="key">The key.</param>
    /// <returns>A new instance of the s5 type</returns>
    public static DateTimeValue2 Create(Address address, CacheKey key)
    {
        return (DateTimeValue2) Address2.ddw(DataType.DateTime, typeof(DateTime), address, key);
    }

    public override IDescriptor GetSessionInfo()
    {
        return new DateTimeValue(this);
    }
}
