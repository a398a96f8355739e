/// <summary>
/// How a licence was issued. The default (None) takes the maker's own texts; the OEM mode takes the
/// reseller's support text and contact. PlcRuleBase asks for Guid and LicenseExtensions for Oem to
/// make that same choice, so both names stand for the one OEM value.
/// </summary>
internal enum LicenseMode
{
    None = 0,
    Oem = 1,
    Guid = Oem,
}
