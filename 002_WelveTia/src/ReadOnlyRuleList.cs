/*
 * Gives a read-only view over a list of LicenseStatusBase items, without copying the list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

[System.Reflection.Preserve]
internal sealed class ReadOnlyRuleList : ReadOnlyCollection<LicenseStatusBase>
{
    public ReadOnlyRuleList(IList<LicenseStatusBase> list) : base(list)
    {
    }
}
