using System;
using System.Runtime.InteropServices;

namespace WelveTia  {
    
    /// <summary>
    /// Provides information on the license.
    /// </summary>
    [System.Reflection.Preserve]
    [ComVisible(false)]
    public interface ILicenseInfo {

        /// <summary>
        /// Gets the date on which the license expires.
        /// </summary>
        DateTime? ExpiryDate { get; }

        /// <summary>
        /// Gets the date on which the support contract expires.
        /// </summary>
        DateTime? SupportExpiryDate { get; }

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
        /// Gets the license type.
        /// </summary>
        ILicenseType Type { get; }

    }

    /// <summary>
    /// Provides information on the license type.
    /// </summary>
    [System.Reflection.Preserve]
    public interface ILicenseType {

        /// <summary>
        /// Gets the name of the license type.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Gets the description of the license type.
        /// </summary>
        string Description { get; }

    }
}
