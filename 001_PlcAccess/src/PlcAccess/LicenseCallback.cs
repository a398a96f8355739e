using System;

namespace PlcAccess
{
    /// <summary>
    /// Supplies the exception for a failed licence check in place of the validator's default one;
    /// a null result lets the validator build it.
    /// </summary>
    internal delegate Exception LicenseCallback(PlcEngine engine, LicenseCheckInfo result);
}
