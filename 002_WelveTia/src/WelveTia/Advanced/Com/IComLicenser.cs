using System.Runtime.InteropServices;

namespace WelveTia.Advanced.Com {

    /// <summary>
    /// COM clients bind to this Guid and, through the dual interface, to member order, so changing
    /// either breaks compiled clients. Dates are non-nullable here, unlike in ILicenseInfo.
    /// </summary>
    [ComVisible(true)]
    [Guid("33815A17-9751-44C0-89F7-40B3684B6756")]
    [InterfaceType(ComInterfaceType.InterfaceIsDual)]
    public interface IComLicenser {

        /// <summary>
        /// Gets or sets the license key.
        /// </summary>
        string LicenseKey { get; set; }

        /// <summary>
        /// Gets the date on which the license expires.
        /// </summary>
        System.DateTime ExpiryDate { get; }

        /// <summary>
        /// Gets whether the license is an evaluation license.
        /// </summary>
        bool IsEvaluation { get; }

        /// <summary>
        /// Gets whether the license is expired.
        /// </summary>
        bool IsExpired { get; }

        /// <summary>
        /// Gets whether support for the license expired.
        /// </summary>
        bool IsSupportExpired { get; }

        /// <summary>
        /// Gets the date on which the support contract expires.
        /// </summary>
        System.DateTime SupportExpiryDate { get; }

        /// <summary>
        /// Loads a license key from the specified file.
        /// </summary>
        /// <param name="filePath">The full path to the file that contains the license key.</param>
        void LoadLicenseKey(string filePath);
    }
}
