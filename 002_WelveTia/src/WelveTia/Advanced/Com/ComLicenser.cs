/*
 * Exposes the licence to COM callers by forwarding to LicenseManager2. LoadLicenseKey resolves and
 * reads a key file and first tries it as an XML document whose root and child element hold a
 * validity flag and a key. Otherwise it passes the whole file text on as the key. Expiry dates
 * that LicenseManager2 leaves empty come back as DateTime.MaxValue, so callers always get a date.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using System.Xml;
using System.Xml.Linq;

namespace WelveTia.Advanced.Com;

[ComVisible(true)]
[Guid("6F6B69A8-6DB9-44F6-972D-1A8A8B2BC430")]
[ProgId("IPS7Adv.Licenser")]
[ClassInterface(ClassInterfaceType.None)]
[Description("Licenses the SDK and provides information about the license.")]
public class ComLicenser : IComLicenser
{
    /// <summary>
    /// The static and the interface LicenseKey read and write the same LicenseManager2 state.
    /// </summary>
    public static string LicenseKey
    {
        get => LicenseManager2.GetLicenseString();
        set => LicenseManager2.SetLicenseKey(value);
    }

    string IComLicenser.LicenseKey
    {
        get => LicenseManager2.GetLicenseString();
        set => LicenseManager2.SetLicenseKey(value);
    }

    DateTime IComLicenser.ExpiryDate
    {
        get
        {
            var expiryDate = LicenseManager2.GetLicenseInfo().ExpiryDate;
            // A missing expiry date is reported as DateTime.MaxValue, so a comparison with any
            // real date places it last.
            if (!expiryDate.HasValue)
            {
                return DateTime.MaxValue;
            }

            return expiryDate.GetValueOrDefault();
        }
    }

    bool IComLicenser.IsEvaluation => LicenseManager2.GetLicenseInfo().IsEvaluation;

    bool IComLicenser.IsExpired => LicenseManager2.GetLicenseInfo().IsExpired;

    bool IComLicenser.IsSupportExpired => LicenseManager2.GetLicenseInfo().IsSupportExpired;

    DateTime IComLicenser.SupportExpiryDate
    {
        get
        {
            var supportExpiryDate = LicenseManager2.GetLicenseInfo().SupportExpiryDate;
            if (!supportExpiryDate.HasValue)
            {
                return DateTime.MaxValue;
            }

            return supportExpiryDate.GetValueOrDefault();
        }
    }

    void IComLicenser.LoadLicenseKey(string filePath)
    {
        ArgumentGuard.ValidateNotEmpty(filePath, StringTable.GetString(1156719058));

        // Relative paths resolve against the process's current directory.
        filePath = Path.GetFullPath(filePath);
        if (!File.Exists(filePath))
        {
            throw new FileNotFoundException(StringTable.GetString(1156719043), filePath);
        }

        var content = File.ReadAllText(filePath);
        // A file that is XML but lacks the expected element, flag or value attribute is not
        // rejected: its whole text, markup included, is passed on as the key.
        if (!TryApplyXmlLicense(content))
        {
            LicenseManager2.SetLicenseKey(content);
        }
    }

    private static bool TryParseDocument(string text, out XDocument? xDocument)
    {
        xDocument = null;
        try
        {
            // DTD processing is prohibited and no resolver is set, so parsing fetches no external
            // entities. Any parse failure leaves xDocument null and the method returns false.
            var settings = new XmlReaderSettings
            {
                DtdProcessing = DtdProcessing.Prohibit,
                XmlResolver = null,
                IgnoreWhitespace = true
            };

            using (var reader = XmlReader.Create(new StringReader(text), settings))
            {
                xDocument = XDocument.Load(reader);
            }
        }
        catch
        {
            // Not XML.
        }

        return xDocument != null;
    }

    private static bool TryApplyXmlLicense(string data)
    {
        if (TryParseDocument(data, out var xDocument))
        {
            // Element on the document matches only the root, so the key node must be a direct
            // child of a root with the expected name.
            var node = xDocument!.Element(StringTable.GetString(1156719076))
                          ?.Element(StringTable.GetString(1156718997));
            if (node != null)
            {
                var isValidAttribute = node.Attribute(StringTable.GetString(1156718983))?.Value;
                // The flag attribute is compared case-insensitively. The key comes from the value
                // attribute only when the flag matches, and only then is true returned.
                if (isValidAttribute != null && StringExtensions.EqualsIgnoreCase(isValidAttribute, StringTable.GetString(1156718988)))
                {
                    var valueAttribute = node.Attribute(StringTable.GetString(1156719022))?.Value;
                    if (valueAttribute != null)
                    {
                        LicenseManager2.SetLicenseKey(valueAttribute);
                        return true;
                    }
                }
            }
        }

        return false;
    }
}
