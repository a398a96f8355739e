/*
 * COM helpers over PlcAddress. Max and Min compare the wrapped contexts. Distinct keys addresses
 * by their Siemens text, and Parse and TryParse wrap what AccessContext.aje produces. Each array
 * method guards its argument.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com;

[Guid("38E24160-20C6-4EAD-AF26-9B12EFEFB201")]
[ProgId("IPS7Adv.PlcAddressHelper")]
[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
public class PlcAddressHelper : IPlcAddressHelper
{
	public PlcAddress Max(ref PlcAddress[] addresses)
	{
		Guard.bqp(addresses, ResourceStrings2.GetString(-1955382586), false);
		PlcAddress plcAddress = null;
		foreach (PlcAddress plcAddress2 in addresses)
		{
			// The strict comparison keeps the earliest of equal addresses, and an empty array
			// returns null.
			if (plcAddress == null || plcAddress.GetInternal() < plcAddress2.GetInternal())
			{
				plcAddress = plcAddress2;
			}
		}
		return plcAddress;
	}

	public PlcAddress Min(ref PlcAddress[] addresses)
	{
		Guard.bqp(addresses, ResourceStrings2.GetString(-1955382586), false);
		PlcAddress plcAddress = null;
		foreach (PlcAddress plcAddress2 in addresses)
		{
			if (plcAddress == null || plcAddress.GetInternal() > plcAddress2.GetInternal())
			{
				plcAddress = plcAddress2;
			}
		}
		return plcAddress;
	}

	public PlcAddress[] Distinct(ref PlcAddress[] addresses)
	{
		Guard.bqp(addresses, ResourceStrings2.GetString(-1955382586), false);
		Dictionary<string, PlcAddress> dictionary = new Dictionary<string, PlcAddress>();
		foreach (PlcAddress plcAddress in addresses)
		{
			// Addresses are compared by their Siemens fully-qualified text, and the first address
			// with a given text is kept.
			string key = plcAddress.ToString(PlcOperandStandard.Siemens);
			if (!dictionary.ContainsKey(key))
			{
				dictionary.Add(key, plcAddress);
			}
		}
		return dictionary.Values.ToArray();
	}

	public PlcAddress Parse(string value)
	{
		return new PlcAddress(AccessContext.aje(value));
	}

	public bool TryParse(string value, out PlcAddress address)
	{
		AccessContext parsed = null;
		// An address is built whenever the parser yields an object, whatever flag it returns, and
		// the flag is passed through unchanged.
		bool result = AccessContext.aje(value, out parsed);
		if (parsed != null)
		{
			address = new PlcAddress(parsed);
			return result;
		}
		address = null;
		return result;
	}
}
