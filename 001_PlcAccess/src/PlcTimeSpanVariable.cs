using System;
using System.Diagnostics;
using System.Linq;
using WelveTia.Advanced;

/// <summary>
///   Represents a PLC variable holding a Siemens S5TIME value.
/// </summary>
internal sealed class PlcTimeSpanVariable : PlcVariable<TimeSpan>
{
    /// <summary>
    /// This stays null only when ComputeBase finds no range for the value.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private S5TimeBase? _base;

    #region Constructors (8)

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcTimeSpanVariable"/> class.
    /// </summary>
    /// <param name="address">A PLC address.</param>
    public PlcTimeSpanVariable(Address address) : this(address, MinValue)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcTimeSpanVariable"/> class.
    /// </summary>
    /// <param name="type">A time span type descriptor.</param>
    public PlcTimeSpanVariable(TimeSpanType type) : this(type, MinValue)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcTimeSpanVariable"/> class.
    /// </summary>
    /// <param name="address">A PLC address.</param>
    /// <param name="value">Initial value.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
    public PlcTimeSpanVariable(Address address, TimeSpan value) : this(TimeSpanType.Create(address), value)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcTimeSpanVariable"/> class.
    /// </summary>
    /// <param name="type">A time span type descriptor.</param>
    /// <param name="value">Initial value.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
    public PlcTimeSpanVariable(TimeSpanType type, TimeSpan value) : base(type, value)
    {
        if (value < MinValue || value > MaxValue)
            throw new ArgumentOutOfRangeException("value");

        // The range is checked first, so the time base is computed only for accepted values.
        ComputeBase(value);
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcTimeSpanVariable"/> class.
    /// </summary>
    /// <param name="address">A PLC address.</param>
    /// <param name="name">A tag name.</param>
    public PlcTimeSpanVariable(Address address, TagName name)
        : this(address, name, MinValue)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcTimeSpanVariable"/> class.
    /// </summary>
    /// <param name="type">A time span type descriptor.</param>
    /// <param name="name">A tag name.</param>
    public PlcTimeSpanVariable(TimeSpanType type, TagName name)
        : this(type, name, MinValue)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcTimeSpanVariable"/> class.
    /// </summary>
    /// <param name="address">A PLC address.</param>
    /// <param name="name">A tag name.</param>
    /// <param name="value">Initial value.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
    public PlcTimeSpanVariable(Address address, TagName name, TimeSpan value)
        : this(TimeSpanType.Create(address), name, value)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcTimeSpanVariable"/> class.
    /// </summary>
    /// <param name="type">A time span type descriptor.</param>
    /// <param name="name">A tag name.</param>
    /// <param name="value">Initial value.</param>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> is out of range.</exception>
    public PlcTimeSpanVariable(TimeSpanType type, TagName name, TimeSpan value)
        : base(type, name, value)
    {
        if (value < MinValue || value > MaxValue)
            throw new ArgumentOutOfRangeException("value");

        ComputeBase(value);
    }

    #endregion Constructors

    #region Fields (2)

    /// <summary>
    ///   Represents the maximum valid value for <see cref="PlcTimeSpanVariable"/>.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly TimeSpan MaxValue = TimeSpanType.MaxTimeSpan;

    /// <summary>
    ///   Represents the minimum valid value for <see cref="PlcTimeSpanVariable"/>.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly TimeSpan MinValue = TimeSpanType.MinTimeSpan;

    #endregion Fields

    /// <summary>
    ///   Gets the S5 time base of the structure.
    /// </summary>
    // ReSharper disable once InconsistentNaming
    public S5TimeBase GetTimeBase()
    {
        // Nullable.Value throws InvalidOperationException while _base is null.
        return _base.Value;
    }

    #region Properties (1)

    /// <summary>
    ///   Gets or sets the value of the structure instance.
    /// </summary>
    /// <exception cref="ArgumentOutOfRangeException">value is out of range.</exception>
    public override TimeSpan Value
    {
        get {
            return base.Value;
        }
        set {
            ArgumentGuard.NotNull(value, "value", false);

            if (value < MinValue || value > MaxValue)
                throw new ArgumentOutOfRangeException("value");

            // The time base is recomputed on each assignment so that it always matches the stored
            // value.
            base.Value = value;
            ComputeBase(value);
        }
    }

    #endregion Properties

    #region Methods (7)

    /// <summary>
    ///   Determines whether the specified value is a valid value for the current structure.
    /// </summary>
    /// <param name="value">The value to check.</param>
    /// <returns>
    ///   <b>true</b> if value is valid; otherwise, <b>false</b>.
    /// </returns>
    public override bool IsValidValue(object value)
    {
        var v = base.IsValidValue(value);
        if (v)
        {
            TimeSpan ts = (TimeSpan) value;
            v = ts >= MinValue && ts <= MaxValue;
        }
        return v;
    }

    /// <summary>
    /// The low 12 bits are three BCD digits holding a count, and bits 12-13 select the time base.
    /// Bits 14-15 are ignored. For example, digits 0x123 with the 100 ms base decode to 12.3 s.
    /// </summary>
    internal static TimeSpan DecodeS5Time(ushort val)
    {
        var value = (uint) (val & 0xFFF); // remove the time base bits
        var seconds = (value & 0x000F) & 0x0F;
        seconds += ((value & 0x00F0) >> 4 & 0x0F)*10;
        seconds += ((value & 0x0F00) >> 8 & 0x0F)*100;
        var time = (S5TimeBase) ((val & 0x3000) >> 12 & 0x03);
        if (time == S5TimeBase.S10Ms)
            return TimeSpan.FromMilliseconds(seconds*10u);
        if (time == S5TimeBase.S100Ms)
            return TimeSpan.FromMilliseconds(seconds*100u);
        if (time == S5TimeBase.S1S)
            return TimeSpan.FromMilliseconds(seconds*1000u);
        if (time == S5TimeBase.S10S)
            return TimeSpan.FromMilliseconds(seconds*10000u);
        // A time base that matches none of the four cases decodes to zero.
        return TimeSpan.Zero;
    }

    internal static ushort EncodeS5Time(TimeSpan value)
    {
        S5TimeBase? bitValue = null;
        ushort time = 0;
        // The finest base whose range ends after the value is chosen, checked from 10 ms up to 10
        // s.
        if (TimeSpanRanges.GetFineTimeRange().EndsAfter(value))
        {
            bitValue = S5TimeBase.S10Ms;
            time = (ushort) (value.TotalMilliseconds/10);
            // A remainder strictly above half a unit rounds up, and exactly half is truncated. For
            // example, 125 ms gives 12 units (120 ms) and 126 ms gives 13 units.
            if ((value.TotalMilliseconds%10) > 5)
                ++time;
        }
        else if (TimeSpanRanges.GetShortTimeRange().EndsAfter(value))
        {
            bitValue = S5TimeBase.S100Ms;
            time = (ushort) (value.TotalMilliseconds/100);
            if ((value.TotalMilliseconds%100) > 50)
                ++time;
        }
        else if (TimeSpanRanges.GetMediumTimeRange().EndsAfter(value))
        {
            bitValue = S5TimeBase.S1S;
            time = (ushort) (value.TotalMilliseconds/1000);
            if ((value.TotalMilliseconds%1000) > 500)
                ++time;
        }
        else if (TimeSpanRanges.GetLongTimeRange().EndsAfter(value))
        {
            bitValue = S5TimeBase.S10S;
            time = (ushort) (value.TotalMilliseconds/10000);
            if ((value.TotalMilliseconds%10000) > 5000)
                ++time;
        }

        // A value that falls in none of the four ranges cannot be encoded.
        if (!bitValue.HasValue)
            throw new ArgumentOutOfRangeException("value");

        // The count is split into three BCD digits. For example, 345 becomes 0x345.
        var @byte1 = (ushort) ((time/100) << 8);
        time -= (ushort) ((time/100)*100);
        @byte1 |= (ushort) ((time/10) << 4);
        time -= (ushort) ((time/10)*10);
        @byte1 |= time;
        // The time base goes into the high nibble, above the 12 digit bits.
        return (ushort) ((((int) bitValue.Value & 0x0F) << 12) | @byte1);
    }

    /// <summary>
    ///   Reads the PLC address from an open PLC device connection and returns the updated content.
    /// </summary>
    /// <param name="connection">An open instance of a connection to a supported PLC device.</param>
    /// <returns>
    ///   The read PLC address value.
    /// </returns>
    protected override TimeSpan ReadFromDevice(PlcDeviceConnection connection)
    {
        // Assigning through Value range-checks the value read from the device and refreshes the
        // time base.
        Value = connection.ReadS5Time((TimeSpanType) Type);
        return Value;
    }

    /// <summary>
    ///   Returns a copy of the variable for the specified connection.
    /// </summary>
    /// <param name="connection">The connection of the copy.</param>
    /// <returns>The created copy.</returns>
    protected override IPlcVariable CreateCopy(Connection connection)
    {
        return new PlcTimeSpanVariable((Address) connection, Name, Value);
    }

    /// <summary>
    ///   Writes the value of the structure to a PLC address using an open PLC device connection.
    /// </summary>
    /// <param name="connection">An open instance of a connection to a supported PLC device.</param>
    /// <param name="value">Specifies the value to represent.</param>
    protected override void WriteToDevice(PlcDeviceConnection connection, TimeSpan value)
    {
        // The local value and time base are updated only after the device write returns without
        // throwing.
        connection.WriteS5Time((TimeSpanType) Type, value);
        Value = value;
    }

    private void ComputeBase(TimeSpan value)
    {
        // Values below the start of the fine range also get the 10 ms base. The remaining ranges
        // are tested in the same order as in EncodeS5Time.
        if (value < TimeSpanRanges.GetFineTimeRange().StartsFrom())
            _base = S5TimeBase.S10Ms;
        else if (TimeSpanRanges.GetFineTimeRange().EndsAfter(value))
            _base = S5TimeBase.S10Ms;
        else if (TimeSpanRanges.GetShortTimeRange().EndsAfter(value))
            _base = S5TimeBase.S100Ms;
        else if (TimeSpanRanges.GetMediumTimeRange().EndsAfter(value))
            _base = S5TimeBase.S1S;
        else if (TimeSpanRanges.GetLongTimeRange().EndsAfter(value))
            _base = S5TimeBase.S10S;
        else
            _base = null;
    }

    #endregion Methods
}
