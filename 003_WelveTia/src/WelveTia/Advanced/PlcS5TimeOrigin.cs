namespace WelveTia.Advanced
{
    /// <summary>
    /// S5 time base units: 10 ms, 100 ms, 1 s and 10 s.
    /// </summary>
    public enum PlcS5TimeOrigin
    {
        TenMilliseconds,

        OneHundredMilliseconds,

        OneSecond,

        TenSeconds
    }

}
