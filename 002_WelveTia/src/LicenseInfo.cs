/*
 * Holds a snapshot of the license state read from a LicenseManager that the supplied factory
 * builds. Nothing is read until Refresh is called, and the properties keep their last values
 * between calls. Instance uses the default factory, and the ILicenseInfo type comes from the same
 * stored entry.
 */
using System;
using System.Diagnostics;
using WelveTia;

[Preserve]
internal sealed class LicenseInfo : ILicenseInfo
{
    private readonly Func<LicenseManager> createManager;
    private DateTime? expiryDate;
    private DateTime? supportExpiryDate;
    private bool isEvaluation;
    private bool isSubscription;
    private bool isExpired;
    private bool isSupportExpired;
    private LicenseEntry licenseClass;

    public LicenseInfo(Func<LicenseManager> createManager)
    {
        this.createManager = createManager;
    }

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    public static readonly LicenseInfo Instance = new LicenseInfo(() => LicenseManager.LoadLicenseBlob());

    public DateTime? ExpiryDate { get => expiryDate; private set => expiryDate = value; }

    public DateTime? SupportExpiryDate { get => supportExpiryDate; private set => supportExpiryDate = value; }

    public bool IsEvaluation { get => isEvaluation; private set => isEvaluation = value; }

    public bool IsSubscription { get => isSubscription; private set => isSubscription = value; }

    public bool IsExpired { get => isExpired; private set => isExpired = value; }

    public bool IsSupportExpired { get => isSupportExpired; private set => isSupportExpired = value; }

    internal LicenseEntry GetLicenseClass()
    {
        return licenseClass;
    }

    public void Refresh()
    {
        var manager = createManager();
        // A missing manager or an empty collection returns early and leaves every property as it
        // was, including the defaults of an instance that was never refreshed.
        if (manager == null || manager.Collection().Count == 0)
        {
            return;
        }
        licenseClass = manager.GetScope();
        IsEvaluation = manager.IsRevoked();
        IsSubscription = manager.IsActive();
        IsExpired = manager.IsExpired();
        IsSupportExpired = manager.IsTrialExpired();
        if (manager.IsActivated())
        {
            ExpiryDate = manager.IssueDate();
        }
        else
        {
            ExpiryDate = null;
        }
        // When the activated branch gave no date and the manager reports hardware binding, the
        // expiry becomes local midnight today plus WarningDays; with 30, that is 30 days from
        // today.
        if (ExpiryDate == null && manager.IsHardwareBound())
        {
            ExpiryDate = DateTime.Now.Date.AddDays(manager.WarningDays());
        }
        if (manager.IsTrial())
        {
            // Only the date part of the server date is kept, dropping its time of day.
            var date = manager.ServerDate();
            SupportExpiryDate = date.Date;
        }
        else
        {
            SupportExpiryDate = null;
        }
    }

    public override string ToString()
    {
        var licenseClass = GetLicenseClass();
        if (licenseClass == null)
        {
            return "[License invalid]";
        }
        return licenseClass.Name + "]";
    }

    ILicenseType ILicenseInfo.Type => GetLicenseClass();
}
