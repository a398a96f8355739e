namespace PlcAccess {
	using System.CodeDom.Compiler;
	using System.Diagnostics;
	using System.Globalization;
	using System.Resources;
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]

	[DebuggerNonUserCode]
	internal sealed class ResourceStrings2 {

		static ResourceManager resourceManager;

		static CultureInfo resourceCulture;

		internal ResourceStrings2() {
		}

		internal static ResourceManager GetResourceManager() {
			if (resourceManager == null) {
				resourceManager = new ResourceManager(StringResources.GetString(-1445217242), typeof(ResourceStrings2).Assembly);
			}
			return resourceManager;
		}

		internal static CultureInfo GetResourceCulture() {
			return resourceCulture;
		}

		internal static void SetResourceCulture(CultureInfo culture) {
			resourceCulture = culture;
		}

		internal static string GetMessage1() {
			return GetResourceManager().GetString(StringResources.GetString(-1445217237), resourceCulture);
		}

		internal static string GetMessage2() {
			return GetResourceManager().GetString(StringResources.GetString(-1445217201), resourceCulture);
		}

		internal static string GetMessage3() {
			return GetResourceManager().GetString(StringResources.GetString(-1445217177), resourceCulture);
		}

		internal static string GetMessage4() {
			return GetResourceManager().GetString(StringResources.GetString(-1445217147), resourceCulture);
		}

		internal static string GetMessage5() {
			return GetResourceManager().GetString(StringResources.GetString(-1445217115), resourceCulture);
		}

		internal static string GetMessage6() {
			return GetResourceManager().GetString(StringResources.GetString(-1445217095), resourceCulture);
		}
	}
}
