/*
 * Gives COM clients access to licensing by forwarding every member to LicenseGuard. The key can be
 * read and set both statically and through the interface. The flags and dates come from a fresh
 * GetLicenseInfo call on each access. LoadLicenseKey reads a whole file; if it parses as XML with
 * the expected element and attributes, only the key attribute is applied, otherwise the raw file
 * text is used as the key.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml.Linq;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[ClassInterface(ClassInterfaceType.None)]
[Guid("6F6B69A8-6DB9-44F6-972D-1A8A8B2BC430")]
[ProgId("IPS7Adv.Licenser")]
public class ComLicenser : IComLicenser
{
	public static string LicenseKey
	{
		get
		{
			return LicenseGuard.GetLicenseText();
		}
		set
		{
			LicenseGuard.SetLicenseKey(value);
		}
	}

	string IComLicenser.LicenseKey
	{
		get
		{
			return LicenseGuard.GetLicenseText();
		}
		set
		{
			LicenseGuard.SetLicenseKey(value);
		}
	}

	DateTime IComLicenser.ExpiryDate
	{
		get
		{
			DateTime? expiryDate = LicenseGuard.GetLicenseInfo().ExpiryDate;
			if (!expiryDate.HasValue)
			{
				// A missing expiry becomes DateTime.MaxValue, so a COM client always gets a date,
				// and it compares later than any real one.
				return DateTime.MaxValue;
			}
			return expiryDate.GetValueOrDefault();
		}
	}

	bool IComLicenser.IsEvaluation
	{
		get
		{
			return LicenseGuard.GetLicenseInfo().IsEvaluation;
		}
	}

	bool IComLicenser.IsExpired
	{
		get
		{
			return LicenseGuard.GetLicenseInfo().IsExpired;
		}
	}

	bool IComLicenser.IsSupportExpired
	{
		get
		{
			return LicenseGuard.GetLicenseInfo().IsSupportExpired;
		}
	}

	DateTime IComLicenser.SupportExpiryDate
	{
		get
		{
			DateTime? supportExpiryDate = LicenseGuard.GetLicenseInfo().SupportExpiryDate;
			if (!supportExpiryDate.HasValue)
			{
				return DateTime.MaxValue;
			}
			return supportExpiryDate.GetValueOrDefault();
		}
	}

	void IComLicenser.LoadLicenseKey(string path)
	{
		Guard.bqp(path, ResourceStrings2.GetString(-1955382084));
		// A relative path is resolved against the current directory before the existence check.
		path = Path.GetFullPath(path);
		if (!File.Exists(path))
		{
			throw new FileNotFoundException(ResourceStrings2.GetString(-1955382099), path);
		}
		string text = File.ReadAllText(path);
		// Text that is not a matching license document is passed on whole as the key.
		if (!TryApplyLicenseDocument(text))
		{
			LicenseGuard.SetLicenseKey(text);
		}
	}

	private static bool TryParseDocument(string text, out XDocument document)
	{
		document = null;
		// Any parse exception is swallowed, so bad XML only makes the method return false.
		try
		{
			document = XDocument.Parse(text);
		}
		catch
		{
		}
		return document != null;
	}

	private static bool TryApplyLicenseDocument(string text)
	{
		if (TryParseDocument(text, out var document))
		{
			// The root must have the first name and a child with the second; either missing gives
			// null.
			XElement xElement = document.Element(ResourceStrings2.GetString(-1955382134))?.Element(ResourceStrings2.GetString(-1955382021));
			if (xElement != null)
			{
				string text2 = xElement.Attribute(ResourceStrings2.GetString(-1955382039))?.Value;
				// The type attribute must be present and match case-insensitively before the key
				// is taken.
				if (text2 != null && StringExtensions.EqualsIgnoreCase(text2, ResourceStrings2.GetString(-1955382046)))
				{
					string text3 = xElement.Attribute(ResourceStrings2.GetString(-1955382080))?.Value;
					// Without a key attribute this returns false, and the caller falls back to the
					// raw text.
					if (text3 != null)
					{
						LicenseGuard.SetLicenseKey(text3);
						return true;
					}
				}
			}
		}
		return false;
	}
}
