/// <summary>
/// Edition a licence was issued for. Standard is the default; an OEM licence shows the reseller's
/// contact (LicenseExtensions).
/// </summary>
internal enum LicenseEdition
{
    Standard = 0,
    Oem = 1,
}
