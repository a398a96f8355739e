/*
 * Caches a license's status flags and dates in fields that only Refresh writes, pulling a fresh
 * LicenseContext from the supplied factory on each call and exposing the results through read-only
 * properties and ILicenseInfo. Until Refresh runs, or whenever it returns early, every property
 * keeps its previous or default value.
 */
using System;
using WelveTia;

internal sealed class LicenseInfo2 : ILicenseInfo
{
    /// <summary>
    /// Invoked on every Refresh, so the Default instance rereads WelveTia.Advanced.Licenser.Context
    /// each time instead of holding on to one context.
    /// </summary>
    private readonly Func<LicenseContext> licenseFactory;
    private DateTime? expiryDate;
    private DateTime? supportExpiryDate;
    private bool isEvaluation;
    private bool isExpired;
    private bool isSupportExpired;
    private LicenseType licenseType;

    public LicenseInfo2(Func<LicenseContext> licenseFactory)
    {
        this.licenseFactory = licenseFactory;
    }

    public static readonly LicenseInfo2 Default = new LicenseInfo2(new Func<LicenseContext>(LicenseProvider.Instance.GetDefaultLicense));

    public DateTime? ExpiryDate => expiryDate;

    private void SetExpiryDate(DateTime? value)
    {
        expiryDate = value;
    }

    public DateTime? SupportExpiryDate => supportExpiryDate;

    private void SetSupportExpiryDate(DateTime? value)
    {
        supportExpiryDate = value;
    }

    public bool IsEvaluation => isEvaluation;

    private void SetIsEvaluation(bool value)
    {
        isEvaluation = value;
    }

    public bool IsExpired => isExpired;

    private void SetIsExpired(bool value)
    {
        isExpired = value;
    }

    public bool IsSupportExpired => isSupportExpired;

    private void SetIsSupportExpired(bool value)
    {
        isSupportExpired = value;
    }

    internal LicenseType GetLicenseType()
    {
        return licenseType;
    }

    private void SetLicenseType(LicenseType value)
    {
        licenseType = value;
    }

    /// <summary>
    /// Updatet den Lizenzstatus.
    /// </summary>
    public void Refresh()
    {
        var license = licenseFactory();
        // A null context, or one whose GetLinkLayer collection is empty, leaves every field
        // unchanged, so callers still see the values from the last successful refresh.
        if (license == null || license.GetLinkLayer().Count == 0)
        {
            return;
        }

        SetLicenseType(license.GetResolvedIdentity());
        SetIsEvaluation(license.IsSteady());
        SetIsExpired(license.IsRestricted());
        SetIsSupportExpired(license.IsExpired());

        if (license.HasTimestamp())
        {
            SetExpiryDate(license.GetStartTime());
        }
        else
        {
            SetExpiryDate(null);
        }

        // Fallback used only when no timestamp date was set: if GetTopDelta returns 30, the expiry
        // becomes today's local date at midnight plus 30 days.
        if (this.ExpiryDate == null && license.IsLimitedLow())
        {
            SetExpiryDate(DateTime.Now.Date.AddDays(license.GetTopDelta()));
        }

        if (license.HasDateStamp())
        {
            DateTime supportDate = license.GetTimestamp();
            // The time of day is dropped, so the support date is a whole day.
            SetSupportExpiryDate(supportDate.Date);
        }
        else
        {
            SetSupportExpiryDate(null);
        }
    }

    /// <inheritdoc />
    public override string ToString()
    {
        var type = GetLicenseType();
        // A null type, for example before any successful Refresh, yields a fixed resolved string
        // instead of a name.
        if (type == null)
        {
            return StringResolver.GetString(1596907382);
        }
        return type.Name + StringResolver.GetString(1596907136);
    }

    ILicenseType ILicenseInfo.Type => GetLicenseType();

    [Serializable]
    private sealed class LicenseProvider
    {
        public static readonly LicenseProvider Instance = new LicenseProvider();

        internal LicenseContext GetDefaultLicense()
        {
            return WelveTia.Advanced.Licenser.Context;
        }
    }
}
