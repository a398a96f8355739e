/*
 * Exposes an assembly, its file and its build facts; timestamp, revision and build number come
 * from optional providers and are null while a provider is unset.
 */
using System;
using System.IO;
using System.Reflection;

internal sealed partial class BuildInfo
{
	private readonly Assembly assembly;

	private readonly FileInfo fileInfo;

	private Func<DateTime> timestampProvider;

	private Func<string> revisionProvider;

	private Func<int> buildNumberProvider;

	public Assembly GetAssembly()
	{
		return assembly;
	}

	public DateTime? GetTimestamp()
	{
		return timestampProvider?.Invoke();
	}

	public string GetRevision()
	{
		return revisionProvider?.Invoke();
	}

	public int? GetBuildNumber()
	{
		return buildNumberProvider?.Invoke();
	}

	public FileInfo GetFileInfo()
	{
		return fileInfo;
	}

	public bool HasVersionSuffix()
	{
		return !string.IsNullOrEmpty(GetVersionSuffix());
	}

	public string GetVersionSuffix()
	{
		string versionInfo = GetInformationalVersion();
		// Takes everything after the first hyphen: "1.2.3-beta.1" gives "beta.1"; no hyphen or no
		// version gives null, and a trailing hyphen gives an empty string, which HasVersionSuffix
		// counts as no suffix.
		int num = versionInfo?.IndexOf("-", StringComparison.Ordinal) ?? (-1);
		if (num != -1)
		{
			return versionInfo.Substring(num + 1);
		}
		return null;
	}
}
