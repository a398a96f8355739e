using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Globalization;
using System.Resources;
[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0"), DebuggerNonUserCode]
internal sealed partial class ResourceStrings2
{
	private static ResourceManager resourceMan;
	private static CultureInfo resourceCulture;
	internal ResourceStrings2()
	{
	}
	internal static ResourceManager ResourceManager() => ResourceStrings2.resourceMan ?? (ResourceStrings2.resourceMan = new ResourceManager("Welrator.Advanced.ResourceExceptionMsg", typeof(ResourceStrings2).Assembly));
	internal static CultureInfo GetCulture()
	{
		return ResourceStrings2.resourceCulture;
	}
	internal static void SetCulture(CultureInfo oCulture)
	{
		ResourceStrings2.resourceCulture = oCulture;
	}
	internal static string LoadString1()
	{
		return ResourceStrings2.ResourceManager().GetString("ErrorConnectionAValue", ResourceStrings2.resourceCulture);
	}
	internal static string LoadString2()
	{
		return ResourceStrings2.ResourceManager().GetString("ErrorCouldNotConnectS", ResourceStrings2.resourceCulture);
	}
	internal static string LoadString3()
	{
		return ResourceStrings2.ResourceManager().GetString("ErrorNeedsAValueShorterThanId", ResourceStrings2.resourceCulture);
	}
	internal static string LoadString4()
	{
		return ResourceStrings2.ResourceManager().GetString("ErrorNoIpAddressRemembered", ResourceStrings2.resourceCulture);
	}
	internal static string LoadString5()
	{
		return ResourceStrings2.ResourceManager().GetString("ErrorNoRackSlotRemembered", ResourceStrings2.resourceCulture);
	}
}
