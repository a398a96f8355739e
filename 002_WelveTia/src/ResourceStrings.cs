using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;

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
			resourceManager = new ResourceManager($"{StringResources.GetSecondText()}.Properties.Resources", typeof(ResourceStrings).Assembly);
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

	internal static string GetResourceString01()
	{
		return GetResourceManager().GetString("CustomServiceArgsSetting", resourceCulture);
	}

	internal static string GetResourceString02()
	{
		return GetResourceManager().GetString("CustomServiceArgsPlaceholder", resourceCulture);
	}

	internal static string GetResourceString03()
	{
		return GetResourceManager().GetString("CustomServiceArgsTextBoxHeader", resourceCulture);
	}

	internal static string GetResourceString04()
	{
		return GetResourceManager().GetString("TxtManualConfDesiredLoop", resourceCulture);
	}

	internal static string GetResourceString05()
	{
		return GetResourceManager().GetString("Txt_ManualConfIsActive", resourceCulture);
	}

	internal static string GetResourceString06()
	{
		return GetResourceManager().GetString("Txt_ManualConfIsActive_Tooltip", resourceCulture);
	}

	internal static string GetResourceString07()
	{
		return GetResourceManager().GetString("TxtManualConf_Remote_IP", resourceCulture);
	}

	internal static string GetResourceString08()
	{
		return GetResourceManager().GetString("TxtManual_Conf_Remote_IP", resourceCulture);
	}

	internal static string GetResourceString09()
	{
		return GetResourceManager().GetString("TxtManual_Conf_Remote_Port", resourceCulture);
	}

	internal static string GetResourceString10()
	{
		return GetResourceManager().GetString("TxtManual_Conf_SecondaryCycleTime", resourceCulture);
	}

	internal static string GetResourceString11()
	{
		return GetResourceManager().GetString("TxtMyError", resourceCulture);
	}
}
