using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Lorvirix.Licensing {

	/// <summary>
	/// Provides the localized license extension texts.
	/// </summary>
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	[DebuggerNonUserCode]
	[Obfuscation(StripAfterObfuscation = false)]
	internal class LicenseExtensionsResources {
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal LicenseExtensionsResources() {
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager {
			get {
				if (resourceMan == null) {
					resourceMan = ResourceManagerFactory.CreateScopedResourceManager<LicenseExtensionsResources>(NamespaceRoot.GetSecondaryText(), StringResolver.GetString(1596907420));
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture {
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string ContactByOem {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907430), resourceCulture); }
		}

		internal static string ContactByLorvirix {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907467), resourceCulture); }
		}

		internal static string DebuggerDetectedAndSubscriptionExpiredNote {
			get { return ResourceManager.GetString("DebuggerDetectedAndSubscriptionExpiredNote", resourceCulture); }
		}

		internal static string DebuggerDetectedAndSubscriptionExpiredSolution {
			get { return ResourceManager.GetString("DebuggerDetectedAndSubscriptionExpiredSolution", resourceCulture); }
		}

		internal static string EvaluationNote {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907484), resourceCulture); }
		}

		internal static string EvaluationSolution {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907495), resourceCulture); }
		}

		internal static string ExpiredNote {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907278), resourceCulture); }
		}

		internal static string ExpiredSolution {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907292), resourceCulture); }
		}

		internal static string Message {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907302), resourceCulture); }
		}

		internal static string SupportExpiredNote {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907312), resourceCulture); }
		}

		internal static string SupportExpiredSolution {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907359), resourceCulture); }
		}

		internal static string Title {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907386), resourceCulture); }
		}
	}

	/// <summary>
	/// Provides the localized license validator texts.
	/// </summary>
	[Obfuscation(StripAfterObfuscation = false)]
	[DebuggerNonUserCode]
	[GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
	internal class LicenseValidatorResources {
		private static ResourceManager resourceMan;
		private static CultureInfo resourceCulture;

		internal LicenseValidatorResources() {
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static ResourceManager ResourceManager {
			get {
				if (resourceMan == null) {
					resourceMan = ResourceManagerFactory.CreateScopedResourceManager<LicenseValidatorResources>(NamespaceRoot.GetSecondaryText(), StringResolver.GetString(1596907022));
				}
				return resourceMan;
			}
		}

		[EditorBrowsable(EditorBrowsableState.Advanced)]
		internal static CultureInfo Culture {
			get { return resourceCulture; }
			set { resourceCulture = value; }
		}

		internal static string LicenseFeatureIsMissing {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907054), resourceCulture); }
		}

		internal static string LicenseIsExpired {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907080), resourceCulture); }
		}

		internal static string LicenseIsExpired_InEvaluation {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907089), resourceCulture); }
		}

		internal static string LicenseIsExpired_InSubscription {
			get { return ResourceManager.GetString("LicenseIsExpired_InSubscription", resourceCulture); }
		}

		internal static string LicenseIsInvalid {
			get { return ResourceManager.GetString(StringResolver.GetString(1596907125), resourceCulture); }
		}

		internal static string LicenseIsInvalid_InstancesExceeded {
			get { return ResourceManager.GetString(StringResolver.GetString(1596906910), resourceCulture); }
		}

		internal static string LicenseIsInvalid_MachineCodeInvalid {
			get { return ResourceManager.GetString(StringResolver.GetString(1596906933), resourceCulture); }
		}

		internal static string LicenseIsInvalid_RuntimeExceeded {
			get { return ResourceManager.GetString(StringResolver.GetString(1596906979), resourceCulture); }
		}

		internal static string LicenseOptionIsMissing {
			get { return ResourceManager.GetString(StringResolver.GetString(1596906756), resourceCulture); }
		}

		internal static string LicenseSupportIsExpired {
			get { return ResourceManager.GetString(StringResolver.GetString(1596906791), resourceCulture); }
		}
	}
}
