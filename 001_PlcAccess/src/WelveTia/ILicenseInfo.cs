/*
 * Read-only licence details: two nullable expiry dates, evaluation, subscription and expired
 * flags, and the licence type.
 */
using System;
using System.Runtime.InteropServices;

namespace WelveTia
{
    [ComVisible(false)]
    [Preserve]
    public interface ILicenseInfo
    {
        DateTime? ExpiryDate { get; }

        DateTime? SupportExpiryDate { get; }

        bool IsEvaluation { get; }

        bool IsSubscription { get; }

        bool IsExpired { get; }

        bool IsSupportExpired { get; }

        ILicenseType Type { get; }
    }
}
