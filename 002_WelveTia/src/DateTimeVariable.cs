using System;

/// <summary>
/// Represents a 64-bit date and time data type.
/// </summary>
internal sealed class DateTimeVariable : DeviceSessionBase
{
    #region Fields

    /// <summary>
    /// Volatile so that other threads see a fully assigned reference.
    /// </summary>
    private static volatile DateTimeVariable _Instance;
    #endregion

    #region Behaviors

    /// <summary>
    /// Initializes a new instance of the <see cref="DateTimeVariable"/> class.
    /// </summary>
    internal DateTimeVariable(ExpressionHost host) : base(host)
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// Specifies the upper bound for a date and time value.
    /// </summary>
    public static readonly DateTime UpperBound = new DateTime(2262, 4, 11, 23, 47, 16).AddTicks(8547758L);

    /// <summary>
    /// Specifies the epoch, which is also the default value.
    /// </summary>
    public static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
    #endregion

    #region Methods

    /// <summary>
    /// Returns the shared instance of <see cref="DateTimeVariable"/>.
    /// </summary>
    public static DateTimeVariable GetInstance()
    {
        // There is no lock, so two threads racing here can each create an instance, and the last
        // write wins. Callers should not rely on reference identity.
        if (_Instance == null)
        {
            _Instance = (DateTimeVariable)Address2.ddw(DataType.DateTimeLong, typeof(DateTime));
        }
        return _Instance;
    }

    public override object DefaultValue()
    {
        // A value that was never set reads as 1970-01-01 00:00:00, not as DateTime.MinValue.
        return Epoch;
    }

    /// <summary>
    /// Creates a new date and time instance for the given address.
    /// </summary>
    public static DateTimeVariable Create(Address address)
    {
        return (DateTimeVariable)Address2.ddw(DataType.DateTimeLong, typeof(DateTime), address);
    }

    /// <summary>
    /// Creates a new date and time instance for the given address and key.
    /// </summary>
    public static DateTimeVariable Create(Address address, CacheKey key)
    {
        return (DateTimeVariable)Address2.ddw(DataType.DateTimeLong, typeof(DateTime), address, key);
    }

    public override IDescriptor GetSessionInfo()
    {
        return new DateTime12Codec(this);
    }
    #endregion
}
