using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
using System.Runtime.CompilerServices;

[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[DebuggerNonUserCode]
internal sealed class ResourceStrings
{
    private static ResourceManager resourceManager;

    private static CultureInfo resourceCulture;

    internal ResourceStrings()
	{
	}

	internal static ResourceManager GetResourceManager()
	{
		if (resourceManager == null)
		{
			resourceManager = new ResourceManager(AssemblyInfo.GetDefaultNamespace() + ResourceStrings2.GetString(-1955383092), typeof(ResourceStrings).Assembly);
		}
		return resourceManager;
	}

	internal static CultureInfo GetResourceCulture()
	{
		return resourceCulture;
	}

	internal static void SetResourceCulture(CultureInfo culture)
	{
		resourceCulture = culture;
	}

    internal static string GetString01()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955383263), resourceCulture);
	}

	internal static string GetString02()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955383290), resourceCulture);
	}

	internal static string GetString03()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955383201), resourceCulture);
	}

	internal static string GetString04()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955382850), resourceCulture);
	}

	internal static string GetString05()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955382888), resourceCulture);
	}

	internal static string GetString06()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955382790), resourceCulture);
	}

	internal static string GetString07()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955382821), resourceCulture);
	}

	internal static string GetString08()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955382982), resourceCulture);
	}

	internal static string GetString09()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955383025), resourceCulture);
	}

	internal static string GetString10()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955382935), resourceCulture);
	}

	internal static string GetString11()
	{
		return GetResourceManager().GetString(ResourceStrings2.GetString(-1955383618), resourceCulture);
	}
}
