/*
 * HostContext that takes its product, configuration and version values from build info read off
 * the entry assembly, falling back to the base implementation where that info gives nothing. The
 * constructor uses the entry assembly, or the calling assembly when there is no entry assembly,
 * and leaves _buildInfo null when neither is found. CurrentAssemblyHost looks up the context
 * registered for the calling thread, while CurrentLicense uses the process-wide root context, so
 * the two can return different hosts.
 */
using System;
using System.Runtime.CompilerServices;

internal abstract class AssemblyHost : HostContext
{
    private readonly BuildInfo _buildInfo;
    private readonly LicenseContext _license;

    protected AssemblyHost()
    {
        System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly();
        if (assembly == (System.Reflection.Assembly)null)
        {
            assembly = System.Reflection.Assembly.GetCallingAssembly();
        }
        if (assembly != (System.Reflection.Assembly)null)
        {
            this._buildInfo = new BuildInfo(assembly);
        }
    }

    public static AssemblyHost CurrentAssemblyHost()
    {
        return HostContext.GetThreadInstance() as AssemblyHost;
    }

    public static LicenseContext CurrentLicense()
    {
        return (HostContext.GetCurrent() as AssemblyHost)?.GetLicense();
    }

    [SpecialName]
    public override string GetAssemblyPath()
    {
        string path = StringExtensions.TrimOrNull(base.GetAssemblyPath());
        // A blank path from the base class becomes null after trimming, and only then is the
        // assembly's CodeBase URI turned into a full local file path.
        if (path == null && this._buildInfo != null)
        {
            path = System.IO.Path.GetFullPath(new Uri(this._buildInfo.GetAssembly().CodeBase).LocalPath);
        }
        return path;
    }

    [SpecialName]
    public override string GetProductName()
    {
        // The product name here is the build info's company value; when that is null or there is
        // no build info, the base product name is used.
        return this._buildInfo?.GetCompany() ?? base.GetProductName();
    }

    public virtual LicenseContext GetLicense()
    {
        return this._license;
    }

    [SpecialName]
    public override string GetConfigurationName()
    {
        // The configuration name is the build info's product value, with the base value used when
        // that is null.
        return this._buildInfo.GetProduct() ?? base.GetConfigurationName();
    }

    [SpecialName]
    public override System.Version GetVersionInfo()
    {
        return this._buildInfo?.GetFileVersion() ?? base.GetVersionInfo();
    }
}
