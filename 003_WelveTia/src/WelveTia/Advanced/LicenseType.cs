namespace WelveTia.Advanced
{
    /// <summary>
    /// Type of the current licence as LicenseInfo reports it: LogoS7200 where the licence holds
    /// feature 4, else Standard (also before a licence was loaded).
    /// </summary>
    public enum LicenseType
    {
        Standard,
        LogoS7200,
    }
}
