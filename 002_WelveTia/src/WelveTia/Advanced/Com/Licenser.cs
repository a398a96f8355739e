namespace WelveTia.Advanced.Com
{
    using System;
    using System.Runtime.Versioning;
    using System.Security;

    /// <summary>
    /// Every Licenser instance reads and writes the same static key, so setting the key through any
    /// one of them affects the whole process.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(true)]
    [System.Runtime.InteropServices.ProgId("IPS7Adv.Licenser")]
    [System.Runtime.InteropServices.Guid("55A0DEC6-BA8C-453B-8389-F9AA3AE49E36")]
    [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
    public class Licenser : ILicenser
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Licenser" /> class.
        /// </summary>
        public Licenser() { }

        /// <summary>
        /// Specifies the license to be used by the framework.
        /// </summary>
        public static string LicenseKey
        {
            // Each read turns the stored SecureString back into a plain managed string.
            get => global::Lorvirix.SecureStringX.ToUnsecureString(Licenser.key);
            set => Licenser.key = global::Lorvirix.SecureStringX.ToSecureString(value);
        }
        /// <summary>
        /// The key stays null until it is first set.
        /// </summary>
        private static SecureString key = null;

        /// <summary>
        /// The explicit implementation gives COM callers an instance member that forwards to the
        /// static property, since COM cannot reach static members.
        /// </summary>
        string ILicenser.LicenseKey
        {
            get => LicenseKey;
            set => LicenseKey = value;
        }
    }
}
