/*
 * Bundles license data with the build date and version string of the assembly that contains a
 * given type, falling back to values derived at runtime when the build metadata lacks them.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;

[Preserve]
internal struct LicenseInfo3
{
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly LicenseInfo2 source;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly DateTime buildDate;
	[DebuggerBrowsable(DebuggerBrowsableState.Never)]
	private readonly string version;

	public LicenseInfo3(LicenseInfo2 source, DateTime buildDate, string version)
	{
		this.source = source;
		this.buildDate = buildDate;
		this.version = version;
	}

	public readonly LicenseInfo2 GetSource()
	{
		return source;
	}

	public readonly DateTime GetBuildDate()
	{
		return buildDate;
	}

	public readonly string GetVersion()
	{
		return version;
	}

	public static LicenseInfo3 FromAssembly<T>(LicenseInfo2 source)
	{
		ArgumentGuard.RequireNonNull(source, StringTable.Get(1156712873), false);
		BuildInfo buildInfo = new BuildInfo(typeof(T).Assembly);
		// A missing timestamp becomes the current local time; a missing revision becomes the
		// version prefix joined with the invariant-culture build number, or just the prefix when
		// there is no build number, because the null-conditional call then yields null.
		return new LicenseInfo3(source, buildInfo.GetTimestamp() ?? DateTime.Now, buildInfo.GetRevision() ?? (buildInfo.GetVersionPrefix() + buildInfo.GetBuildNumber()?.ToString(CultureInfo.InvariantCulture)));
	}
}
