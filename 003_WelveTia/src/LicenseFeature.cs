/*
 * Bundles a license with an issue date and a version text, both taken from the build information
 * of a given type's assembly.
 */
using System;
using System.Diagnostics;
using System.Globalization;

[System.Reflection.Preserve]
internal struct LicenseFeature
{
    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly LicenseInfo license;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly DateTime issueDate;

    [DebuggerBrowsable(DebuggerBrowsableState.Never)]
    private readonly string versionText;

    public LicenseFeature(LicenseInfo license, DateTime issueDate, string versionText)
    {
        this.license = license;
        this.issueDate = issueDate;
        this.versionText = versionText;
    }

    public readonly LicenseInfo License()
    {
        return license;
    }

    public readonly DateTime IssueDate()
    {
        return issueDate;
    }

    public readonly string VersionText()
    {
        return versionText;
    }

    public static LicenseFeature g<T>(LicenseInfo license)
    {
        ArgumentGuard.ValidateNotNull(license, StringResolver.GetString(-1955391256), false);

        var assemblyInfo = new BuildInfo(typeof(T).Assembly);
        // The issue date is the assembly's build time, or the current time if no build time is
        // recorded.
        DateTime issueDate = assemblyInfo.GetBuildTime() ?? DateTime.Now;

        // The license is changed only when there is a real build time and no existing expiry; it
        // is then set to expire six months after the build. This changes the license object that
        // was passed in.
        if (!license.GetExpiresOn().HasValue && assemblyInfo.GetBuildTime().HasValue)
        {
            license.SetExpiresOn(issueDate.AddMonths(6));
        }

        string versionText = assemblyInfo.GetBuildId();
        // Without a build id, the version is the product name followed by the build number.
        // Product "Tool" with number 7 gives "Tool7", and a null number gives just "Tool".
        if (versionText == null)
        {
            string prefix = assemblyInfo.GetProduct();
            int? number = assemblyInfo.GetBuildNumber();
            versionText = prefix + number?.ToString(CultureInfo.InvariantCulture);
        }

        return new LicenseFeature(license, issueDate, versionText);
    }
}
