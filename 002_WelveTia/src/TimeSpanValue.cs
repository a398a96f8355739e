using System;
using System.Runtime.CompilerServices;

/// <summary>
/// Time span s5.
/// </summary>
internal sealed class TimeSpanValue : DeviceSessionBase
{
    /// <summary>
    /// Shared descriptor, created lazily on first GetInstance call.
    /// </summary>
    private static TimeSpanValue instance;

    internal TimeSpanValue(ExpressionHost host) : base(host)
    {
    }

    /// <summary>
    /// The s5 active time span
    /// </summary>
    public static readonly TimeSpan MaxDuration = new TimeSpan(0, 2, 46, 30, 0);

    /// <summary>
    /// The s5 first time span
    /// </summary>
    public static readonly TimeSpan Zero = new TimeSpan(0, 0, 0, 0, 0);

    private static object lockey = new object();

    /// <summary>
    /// Gets the instance.
    /// </summary>
    /// <returns>A Singleton instance of the Time Span S5</returns>
    public static TimeSpanValue GetInstance()
    {
        // The lock keeps concurrent first calls from creating two instances.
        lock (lockey)
        {
            if (instance == null)
            {
                instance = (TimeSpanValue) Address2.ddw(DataType.S5Time, typeof(TimeSpan));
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
        return Zero;
    }

    /// <summary>
    /// Gets a typed instance of the Time Span S5 for the given address.
    /// </summary>
    /// <param name="address">The source address.</param>
    /// <returns>A new instance of the s5 type</returns>
    public static TimeSpanValue Create(Address address)
    {
        return (TimeSpanValue) Address2.ddw(DataType.S5Time, typeof(TimeSpan), address);
    }

    /// <summary>
    /// Gets a typed instance of the Time Span S5 for the given address and key.
    /// </summary>
    /// <param name="address">The source address.</param>
    /// <param name="key">The key.</param>
    /// <returns>A new instance of the s5 type</returns>
    public static TimeSpanValue Create(Address address, CacheKey key)
    {
        return (TimeSpanValue) Address2.ddw(DataType.S5Time, typeof(TimeSpan), address, key);
    }

    /// <summary>
    /// Each call returns a new descriptor object over this instance.
    /// </summary>
    public override IDescriptor GetSessionInfo()
    {
        return new S5TimeValue(this);
    }
}
