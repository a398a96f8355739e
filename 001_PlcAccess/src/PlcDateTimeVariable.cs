using System;
using System.Diagnostics;
using System.Linq;
using WelveTia.Advanced;

/// <summary>
///   Represents a PLC variable holding a Siemens date and time value.
/// </summary>
internal sealed class PlcDateTimeVariable : PlcVariable<DateTime>
{
    #region Constructors (8) 

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcDateTimeVariable"/> class.
    /// </summary>
    /// <param name="address">A PLC address.</param>
    public PlcDateTimeVariable(Address address)
        : this(address, MinValue)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcDateTimeVariable"/> class.
    /// </summary>
    /// <param name="type">A date and time type descriptor.</param>
    public PlcDateTimeVariable(DateTimeType type)
        : this(type, MinValue)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcDateTimeVariable"/> class.
    /// </summary>
    /// <param name="address">A PLC address.</param>
    /// <param name="value">Initial value.</param>
    public PlcDateTimeVariable(Address address, DateTime value)
        : this(DateTimeType.Create(address), value)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcDateTimeVariable"/> class.
    /// </summary>
    /// <param name="type">A date and time type descriptor.</param>
    /// <param name="value">Initial value.</param>
    public PlcDateTimeVariable(DateTimeType type, DateTime value)
        : base(type, value)
    {
        if (value < MinValue || value > MaxValue)
            throw new ArgumentOutOfRangeException("value");
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcDateTimeVariable"/> class.
    /// </summary>
    /// <param name="address">A PLC address.</param>
    /// <param name="name">A tag name.</param>
    public PlcDateTimeVariable(Address address, TagName name)
        : this(address, name, MinValue)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcDateTimeVariable"/> class.
    /// </summary>
    /// <param name="type">A date and time type descriptor.</param>
    /// <param name="name">A tag name.</param>
    public PlcDateTimeVariable(DateTimeType type, TagName name)
        : this(type, name, MinValue)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcDateTimeVariable"/> class.
    /// </summary>
    /// <param name="address">A PLC address.</param>
    /// <param name="name">A tag name.</param>
    /// <param name="value">Initial value.</param>
    public PlcDateTimeVariable(Address address, TagName name, DateTime value)
        : this(DateTimeType.Create(address), name, value)
    {
    }

    /// <summary>
    ///   Initializes a new instance of the <see cref="PlcDateTimeVariable"/> class.
    /// </summary>
    /// <param name="type">A date and time type descriptor.</param>
    /// <param name="name">A tag name.</param>
    /// <param name="value">Initial value.</param>
    public PlcDateTimeVariable(DateTimeType type, TagName name, DateTime value)
        : base(type, name, value)
    {
        if (value < MinValue || value > MaxValue)
            throw new ArgumentOutOfRangeException("value");
    }

    #endregion Constructors 

    #region Fields (2) 

    /// <summary>
    ///   Represents the maximum valid value for <see cref="PlcDateTimeVariable"/>.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    // ReSharper disable once InconsistentNaming
    public static readonly DateTime MaxValue = DateTimeType.MaxDateTime;

    /// <summary>
    ///   Represents the minimum valid value for <see cref="PlcDateTimeVariable"/>.
    /// </summary>
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    // ReSharper disable once InconsistentNaming
    public static readonly DateTime MinValue = DateTimeType.MinDateTime;

    #endregion Fields 

    #region Properties (1)

    /// <summary>
    ///   Gets or sets the value of the structure instance.
    /// </summary>
    public override DateTime Value
    {
        get {
            return base.Value;
        }
        set {
            ArgumentGuard.NotNull(value, "value", false);

            // The range is checked before storing, so a rejected value leaves the current one in
            // place.
            if (value < MinValue || value > MaxValue)
                throw new ArgumentOutOfRangeException("value");

            base.Value = value;
        }
    }

    #endregion Properties 

    #region Methods (6)

    /// <summary>
    ///   Converts a <see cref="DateTime"/> to a raw value.
    /// </summary>
    /// <param name="value">The <see cref="DateTime"/> structure to transform to S7 byte array.</param>
    /// <returns>An S7 byte array.</returns>
    public static byte[] ToBytes(DateTime value)
    {
        var bytes = new byte[8];

        if (value.Year < 2000)
            bytes[0] = Bcd.ToUInt8(value.Year - 1900);
        else
            bytes[0] = Bcd.ToUInt8(value.Year - 2000);

        bytes[1] = Bcd.ToUInt8(value.Month);
        bytes[2] = Bcd.ToUInt8(value.Day);
        bytes[3] = Bcd.ToUInt8(value.Hour);
        bytes[4] = Bcd.ToUInt8(value.Minute);
        bytes[5] = Bcd.ToUInt8(value.Second);

        // The milliseconds take three BCD digits spread over bytes 6 and 7, and the low nibble of
        // byte 7 holds the weekday. For example, 987 ms on a Monday gives 0x98 then 0x72.
        var mill = value.Millisecond;
        // ReSharper disable once PossibleLossOfFraction
        var high = mill / 100;
        bytes[6] = (byte) (high << 4);
        bytes[6] |= (byte) ((mill - (high * 100)) / 10);
        bytes[7] = (byte) ((mill % 10) << 4);
        // DayOfWeek counts Sunday as 0, so the stored weekday runs from 1 (Sunday) to 7
        // (Saturday).
        bytes[7] |= (byte) ((byte) value.DayOfWeek + 1);

        return bytes;
    }

    /// <summary>
    ///   Converts an array of bytes to a <see cref="DateTime"/>.
    /// </summary>
    /// <param name="value">The byte array to transform to <see cref="DateTime"/>.</param>
    /// <returns>A <see cref="DateTime"/>.</returns>
    /// <exception cref="ArgumentOutOfRangeException"><paramref name="value"/> must be at least 8-bytes long.</exception>
    public static DateTime FromBytes(byte[] value)
    {
        // Only the first 8 bytes are read, and any bytes after them are ignored.
        ArgumentGuard.BetweenOrEqual(value.Length, "value", 8, int.MaxValue);

        // convert two digits years into 2000+ years
        var year = Bcd.ToInt32(value[0]);
        if (year < 90)
            year += 2000;
        else
            year += 1900;

        var month = Bcd.ToInt32(value[1]);
        var day = Bcd.ToInt32(value[2]);
        var hours = Bcd.ToInt32(value[3]);
        var minutes = Bcd.ToInt32(value[4]);
        var seconds = Bcd.ToInt32(value[5]);
        // This is the reverse of the ToBytes milliseconds layout. The weekday nibble in the low
        // half of byte 7 is not read.
        var high = ((value[6] & 0xF0) >> 4) * 100;
        var low = (value[6] & 0x0F) * 10;
        var extra = (value[7] & 0xF0) >> 4;
        var milliseconds = high + low + extra;

        if (year == 0)
            year = 1;
        // A zero month or day becomes 1, so a blank date still builds a DateTime. Any other
        // out-of-range field makes the DateTime constructor throw ArgumentOutOfRangeException.
        if (month == 0)
            month = 1;
        if (day == 0)
            day = 1;

        return new DateTime(year, month, day, hours, minutes, seconds, milliseconds);
    }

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
        // The range test runs only after the base check has accepted the value.
        if (v)
        {
            var tdt = (DateTime) value;
            v = tdt >= MinValue && tdt <= MaxValue;
        }
        return v;
    }

    /// <summary>
    ///   Reads the PLC address from an open PLC device connection and returns the updated content.
    /// </summary>
    /// <param name="connection">An open instance of a connection to a supported PLC device.</param>
    /// <returns>
    ///   The read PLC address value.
    /// </returns>
    protected override DateTime ReadFromDevice(PlcDeviceConnection connection)
    {
        // Assigning through Value applies the same range check to data read from the device.
        Value = connection.ReadDateTime((DateTimeType) Type);
        return Value;
    }

    /// <summary>
    ///   Returns a copy of the variable for the specified connection.
    /// </summary>
    /// <param name="connection">The connection of the copy.</param>
    /// <returns>The created copy.</returns>
    protected override IPlcVariable CreateCopy(Connection connection)
    {
        // The copy keeps the name and the current value.
        return new PlcDateTimeVariable((Address) connection, Name, Value);
    }

    /// <summary>
    ///   Writes the value of the structure to a PLC address using an open PLC device connection.
    /// </summary>
    /// <param name="connection">An open instance of a connection to a supported PLC device.</param>
    /// <param name="value">Specifies the value to represent.</param>
    protected override void WriteToDevice(PlcDeviceConnection connection, DateTime value)
    {
        // The local value is updated only after the device write returns without throwing.
        connection.WriteDateTime((DateTimeType) Type, value);
        Value = value;
    }

    #endregion Methods 
}
