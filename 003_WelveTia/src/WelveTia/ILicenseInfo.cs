using System.Reflection;
namespace WelveTia
{
    using System;

    [Preserve]
    public interface ILicenseInfo
    {
        /// <summary>
        /// Null when the license has no expiry.
        /// </summary>
        DateTime? ExpiryDate { get; }
        DateTime? SupportExpiryDate { get; }
        /// <summary>
        /// Evaluation licenses are the ones the notice metering applies to.
        /// </summary>
        bool IsEvaluation { get; }
        bool IsExpired { get; }
        bool IsSupportExpired { get; }
        ILicenseType Type { get; }
    }
}
