/*
 * Read-only view over a list of LicenseRecord items, adding nothing to its base.
 */
using System.Reflection;
using System.Collections.Generic;
using System.Collections.ObjectModel;

[Preserve]
internal sealed class ReadOnlyDaCollection : ReadOnlyCollection<LicenseRecord>
{
    public ReadOnlyDaCollection(IList<LicenseRecord> list) : base(list)
    {
    }
}
