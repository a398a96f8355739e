using System;
using System.Collections.Generic;

namespace PlcAccess
{
    /// <summary>
    /// Keeps licence keys for a License that is handed one: registers, finds and releases the keys
    /// that pass the licence's validator (the COM part's LicenseStore has the same three calls). The
    /// MATLAB Licenser hands none.
    /// </summary>
    internal interface LicenseResolver
    {
        void Release(Func<string, bool> validator);

        IEnumerable<string> GetLicenseKeys(Func<string, bool> validator);

        void Register(Func<string, bool> validator, string key, string displayText);
    }
}
