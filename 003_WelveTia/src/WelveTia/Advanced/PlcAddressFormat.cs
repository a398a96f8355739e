namespace WelveTia.Advanced
{
    /// <summary>
    /// Whether addresses are written fully qualified or shortened.
    /// </summary>
    public enum PlcAddressFormat
    {
        FullQualified,
        Reduced,
    }
}
