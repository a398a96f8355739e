/*
 * Resource accessor that creates one ResourceManager over this assembly's resources, under a
 * resolved base name, on first use and then reuses it. Each GetMessage method looks up one fixed
 * key in the culture set through SetResourceCulture. A null culture makes ResourceManager use the
 * current UI culture, and a missing key returns null.
 */
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

[DebuggerNonUserCode, GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
internal sealed class StringResources2
{
    private static ResourceManager resourceManager;
    /// <summary>
    /// Null until SetResourceCulture is called; it is passed to every lookup below.
    /// </summary>
    private static CultureInfo resourceCulture;
    internal StringResources2()
    {
    }

    internal static ResourceManager GetResourceManager()
    {
        // Created on the first call and kept, so later calls reuse the same manager.
        if (resourceManager == null)
        {
            resourceManager = new ResourceManager(StringResolver.GetString(1596911924), typeof(StringResources2).Assembly);
        }

        return resourceManager;
    }

    internal static CultureInfo GetResourceCulture()
    {
        return resourceCulture;
    }

    internal static void SetResourceCulture(CultureInfo value)
    {
        resourceCulture = value;
    }

    internal static string GetMessage1()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596911937), resourceCulture);
    }

    internal static string GetMessage2()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596911981), resourceCulture);
    }

    internal static string GetMessage3()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596911989), resourceCulture);
    }

    internal static string GetMessage4()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596911767), resourceCulture);
    }

    internal static string GetMessage5()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596911799), resourceCulture);
    }

    internal static string GetMessage6()
    {
        return GetResourceManager().GetString(StringResolver.GetString(1596911827), resourceCulture);
    }
}
