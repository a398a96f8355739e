/*
 * Describes a license: its named type, nullable expiry and support-expiry dates, and flags for
 * evaluation, expiry and expired support.
 */
using System;

namespace WelveTia
{
    [System.Reflection.Preserve]
    public interface ILicenseInfo
    {
        ILicenseType Type { get; }
        DateTime? ExpiryDate { get; }
        DateTime? SupportExpiryDate { get; }
        bool IsEvaluation { get; }
        bool IsExpired { get; }
        bool IsSupportExpired { get; }
    }

    [System.Reflection.Preserve]
    public interface ILicenseType
    {
        string Name { get; }
        string Description { get; }
    }
}
