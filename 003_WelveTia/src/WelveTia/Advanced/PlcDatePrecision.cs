namespace WelveTia.Advanced
{
    using System;

    /// <summary>
    /// Date-only, date-time, or long date-time precision.
    /// </summary>
    public enum PlcDatePrecision
    {
        Date,

        DateTime,

        DateTimeLong
    }
}
