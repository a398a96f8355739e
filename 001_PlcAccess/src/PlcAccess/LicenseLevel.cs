namespace PlcAccess
{
    /// <summary>
    /// Level a licence engine reports (PlcEngine.GetLogger, AppHost). Default takes the maker's own
    /// texts. The validator asks for Licensed and LicenseExtensions for Oem to choose the same
    /// reseller text, so both names stand for the one OEM value.
    /// </summary>
    internal enum LicenseLevel
    {
        Default = 0,
        Oem = 1,
        Licensed = Oem,
    }
}
