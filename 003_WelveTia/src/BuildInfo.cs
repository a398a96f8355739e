using System;
using System.Globalization;
using System.IO;
using System.Reflection;

/// <summary>
/// Reads build time, id and number through a build attribute, plus the standard assembly
/// attributes, from one assembly.
/// </summary>
internal sealed class BuildInfo
{
    private Func<DateTime> buildTimeAccessor;
    private Func<string> buildIdAccessor;
    private Func<int> buildNumberAccessor;
    private readonly Assembly assembly;
    private readonly FileInfo assemblyFile;

    public BuildInfo(Assembly assembly)
    {
        ArgumentGuard.ValidateNotNull(assembly, StringResolver.GetString(1596900513));
        this.assembly = assembly;
        // Location is empty for assemblies loaded from bytes. The file then stays null.
        var location = assembly.Location;
        if (!string.IsNullOrEmpty(location))
        {
            assemblyFile = new FileInfo(location);
        }

        // The attribute type is looked up by full name inside the inspected assembly, so a copy
        // declared there matches. If the type or the attribute is missing, the accessors stay null
        // and the three build getters return null.
        var attributeType = assembly.GetType(typeof(AssemblyBuildInfoAttribute).FullName);
        if (attributeType != null)
        {
            var attribute = assembly.GetAttributeOfType(attributeType);
            if (attribute != null)
            {
                buildTimeAccessor = PropertyAccessorFactory.CreateInstancePropertyAccessor<DateTime>(attribute, StringResolver.GetString(1596900530)).GetGetter();
                buildIdAccessor = PropertyAccessorFactory.CreateInstancePropertyAccessor<string>(attribute, StringResolver.GetString(1596900546)).GetGetter();
                buildNumberAccessor = PropertyAccessorFactory.CreateInstancePropertyAccessor<int>(attribute, StringResolver.GetString(1596900572)).GetGetter();
            }
        }
    }

    public Assembly GetAssembly()
    {
        return assembly;
    }

    public DateTime? GetBuildTime()
    {
        return buildTimeAccessor?.Invoke();
    }

    public string GetBuildId()
    {
        return buildIdAccessor?.Invoke();
    }

    public int? GetBuildNumber()
    {
        return buildNumberAccessor?.Invoke();
    }

    public string GetCompany()
    {
        return ReadAttribute<AssemblyCompanyAttribute, string>(attribute => attribute.Company);
    }

    public string GetConfiguration()
    {
        return ReadAttribute<AssemblyConfigurationAttribute, string>(attribute => attribute.Configuration);
    }

    public string GetCopyright()
    {
        return ReadAttribute<AssemblyCopyrightAttribute, string>(attribute => attribute.Copyright);
    }

    public CultureInfo GetCulture()
    {
        var culture = ReadAttribute<AssemblyCultureAttribute, string>(attribute => attribute.Culture);
        if (string.IsNullOrEmpty(culture))
        {
            return null;
        }

        // GetCultureInfo throws for a name it does not know.
        return CultureInfo.GetCultureInfo(culture);
    }

    public string GetDescription()
    {
        return ReadAttribute<AssemblyDescriptionAttribute, string>(attribute => attribute.Description);
    }

    public FileInfo GetAssemblyFile()
    {
        return assemblyFile;
    }

    public Version GetFileVersion()
    {
        var version = ReadAttribute<AssemblyFileVersionAttribute, string>(attribute => attribute.Version);
        if (string.IsNullOrEmpty(version))
        {
            return null;
        }

        // Throws when the text is not in major.minor[.build[.revision]] form.
        return new Version(version);
    }

    public string GetInformationalVersion()
    {
        return ReadAttribute<AssemblyInformationalVersionAttribute, string>(attribute => attribute.InformationalVersion);
    }

    public bool HasVersionSuffix()
    {
        return !string.IsNullOrEmpty(GetPreReleaseTag());
    }

    public string GetProduct()
    {
        return ReadAttribute<AssemblyProductAttribute, string>(attribute => attribute.Product);
    }

    public string GetTitle()
    {
        return ReadAttribute<AssemblyTitleAttribute, string>(attribute => attribute.Title);
    }

    public string GetTrademark()
    {
        return ReadAttribute<AssemblyTrademarkAttribute, string>(attribute => attribute.Trademark);
    }

    public Version GetVersion()
    {
        var version = ReadAttribute<AssemblyVersionAttribute, string>(attribute => attribute.Version);
        if (string.IsNullOrEmpty(version))
        {
            // Without the attribute, falls back to the version in the assembly name.
            return GetAssembly().GetName().Version;
        }

        return new Version(version);
    }

    public string GetPreReleaseTag()
    {
        var version = GetInformationalVersion();
        // Null when there is no informational version or no marker. Otherwise the text after the
        // first marker occurrence, skipping one character.
        var index = version?.IndexOf(StringResolver.GetString(1596900578), StringComparison.Ordinal) ?? -1;
        if (index != -1)
        {
            return version.Substring(index + 1);
        }

        return null;
    }

    /// <summary>
    /// Non-inherited lookup. Gives default, which is null for strings, when the attribute is
    /// absent.
    /// </summary>
    private TValue ReadAttribute<T, TValue>(Func<T, TValue> selector) where T : Attribute
    {
        var attribute = GetAssembly().GetAttributeOf<T>();
        if (attribute != null)
        {
            return selector(attribute);
        }

        return default;
    }
}
