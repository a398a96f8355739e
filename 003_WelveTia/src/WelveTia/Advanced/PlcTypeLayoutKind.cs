namespace WelveTia.Advanced
{
    /// <summary>
    /// Sequential packing versus the Welrator member layout rules.
    /// </summary>
    public enum PlcTypeLayoutKind
    {
        Sequential,

        Welrator
    }
}
