namespace PlcAccess
{
    /// <summary>
    /// Kind of a licence (License). The MATLAB Licenser builds a Standard one; a Demo licence past
    /// its date is flagged only once a debugger was seen. Standard is 1, the kind the COM part
    /// passes by number for the same licence.
    /// </summary>
    internal enum LicenseKind
    {
        Standard = 1,
        Demo = 2,
    }
}
