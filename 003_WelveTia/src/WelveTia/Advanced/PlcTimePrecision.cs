namespace WelveTia.Advanced
{
    /// <summary>
    /// Selects duration, time of day, or S5 time encoding.
    /// </summary>
    public enum PlcTimePrecision
    {
        Time,

        TimeOfDay,

        S5Time
    }
}
