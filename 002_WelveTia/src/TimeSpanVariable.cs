using System;

/// <summary>
/// Represents a TIME data type.
/// </summary>
internal sealed class TimeSpanVariable : DeviceSessionBase
{
    #region Fields
    private static TimeSpanVariable _Instance;
    #endregion

    #region Behaviors

    /// <summary>
    /// Initializes a new instance of the <see cref="TimeSpanVariable"/> class.
    /// </summary>
    internal TimeSpanVariable(ExpressionHost host)
        : base(host)
    {
    }
    #endregion

    #region Properties

    /// <summary>
    /// Specifies the maximum value for a TIME value.
    /// </summary>
    public static readonly TimeSpan MaxSpan = new TimeSpan(24, 20, 31, 23, 647);

    /// <summary>
    /// Specifies the zero value, which is also the default value.
    /// </summary>
    public static readonly TimeSpan ZeroSpan = new TimeSpan(0, 0, 0, 0, 0);

    /// <summary>
    /// Represents a synchronization root for exclusive access to the shared instance.
    /// </summary>
    private static object _SyncRoot = new object();
    #endregion

    #region Methods

    /// <summary>
    /// Returns the shared instance of <see cref="TimeSpanVariable"/>.
    /// </summary>
    public static TimeSpanVariable GetInstance()
    {
        // The lock makes sure only one shared instance is ever created, unlike
        // DateTimeVariable.GetInstance.
        lock (_SyncRoot)
        {
            if (_Instance == null)
            {
                _Instance = (TimeSpanVariable)Address2.ddw(DataType.Time, typeof(TimeSpan));
            }
        }

        return _Instance;
    }

    public override object DefaultValue()
    {
        // A value that was never set reads as a zero duration.
        return ZeroSpan;
    }

    /// <summary>
    /// Creates a new TIME instance for the given address.
    /// </summary>
    public static TimeSpanVariable Create(Address address)
    {
        return (TimeSpanVariable)Address2.ddw(DataType.Time, typeof(TimeSpan), address);
    }

    /// <summary>
    /// Creates a new TIME instance for the given address and key.
    /// </summary>
    public static TimeSpanVariable Create(Address address, CacheKey key)
    {
        return (TimeSpanVariable)Address2.ddw(DataType.Time, typeof(TimeSpan), address, key);
    }

    public override IDescriptor GetSessionInfo()
    {
        return new rj(this);
    }
    #endregion
}
