/*
 * Parses, deduplicates and ranks PlcAddress objects for COM callers. Distinct treats two addresses
 * as equal when their fully qualified string forms match. Max and Min compare the wrapped
 * PlcAddress2 values through their comparison operators.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("38E24160-20C6-4EAD-AF26-9B12EFEFB201")]
[ProgId("IPS7Adv.PlcAddressHelper")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Provides methods to parse and compare addresses.")]
public class PlcAddressHelper : IPlcAddressHelper
{
    public PlcAddress[] Distinct(ref PlcAddress[] addresses)
    {
        ArgumentGuard.ValidateNotNull(addresses, StringTable.GetString(1156720418), false);

        // Two addresses with the same full string form count as one, and the first one in the
        // input is kept.
        Dictionary<string, PlcAddress> map = [];

        foreach (var address in addresses)
        {
            var key = address.ToString(PlcOperandStandard.Siemens, PlcAddressFormat.FullQualified);
            if (!map.ContainsKey(key))
            {
                map.Add(key, address);
            }
        }

        return map.Values.ToArray();
    }

    public PlcAddress Max(ref PlcAddress[] addresses)
    {
        ArgumentGuard.ValidateNotNull(addresses, StringTable.GetString(1156720418), false);

        PlcAddress? result = null;

        foreach (var address in addresses)
        {
            // The strict comparison keeps the earlier address when two compare equal. An empty
            // array leaves result null, and null is returned.
            if (result == null || result.GetCore() < address.GetCore())
            {
                result = address;
            }
        }

        return result!;
    }

    public PlcAddress Min(ref PlcAddress[] addresses)
    {
        ArgumentGuard.ValidateNotNull(addresses, StringTable.GetString(1156720418), false);

        PlcAddress? result = null;

        foreach (var address in addresses)
        {
            // This is the same walk as Max with the comparison reversed, and ties and an empty
            // array behave the same way.
            if (result == null || result.GetCore() > address.GetCore())
            {
                result = address;
            }
        }

        return result!;
    }

    public PlcAddress Parse(string value)
    {
        // Errors from PlcAddress2.Parse reach the caller unchanged.
        return new PlcAddress(PlcAddress2.Parse(value));
    }

    public bool TryParse(string value, out PlcAddress address)
    {
        PlcAddress2? innerAddress = null;
        var result = PlcAddress2.TryParse(value, out innerAddress);

        // The returned flag is the inner TryParse result as it is, and address is null whenever no
        // inner address came back.
        if (innerAddress == null)
        {
            address = null!;
            return result;
        }
        else
        {
            address = new PlcAddress(innerAddress);
            return result;
        }
    }
}
