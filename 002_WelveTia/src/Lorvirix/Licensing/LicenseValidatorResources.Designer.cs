namespace Lorvirix.Licensing {
    /// <summary>
    ///   Provides an access to strongly typed resourses.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation=false)]
    internal class LicenseValidatorResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LicenseValidatorResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = ResourceManagers.GetNamedResourceManager<LicenseValidatorResources>(StringResources.GetSecondText(), ResourceNames.LicenseValidator);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string LicenseFeatureIsMissing {
            get {
                return ResourceManager.GetString("LicenseFeatureIsMissing", resourceCulture);
            }
        }
        
        internal static string LicenseIsExpired {
            get {
                return ResourceManager.GetString("LicenseIsExpired", resourceCulture);
            }
        }
        
        internal static string LicenseIsExpired_InEvaluation {
            get {
                return ResourceManager.GetString("LicenseIsExpired_InEvaluation", resourceCulture);
            }
        }
        
        internal static string LicenseIsExpired_InSubscription {
            get {
                return ResourceManager.GetString("LicenseIsExpired_InSubscription", resourceCulture);
            }
        }
        
        internal static string LicenseIsInvalid {
            get {
                return ResourceManager.GetString("LicenseIsInvalid", resourceCulture);
            }
        }
        
        internal static string LicenseIsInvalid_InstancesExceeded {
            get {
                return ResourceManager.GetString("LicenseIsInvalid_InstancesExceeded", resourceCulture);
            }
        }
        
        internal static string LicenseIsInvalid_MachineCodeInvalid {
            get {
                return ResourceManager.GetString("LicenseIsInvalid_MachineCodeInvalid", resourceCulture);
            }
        }
        
        internal static string LicenseIsInvalid_RuntimeExceeded {
            get {
                return ResourceManager.GetString("LicenseIsInvalid_RuntimeExceeded", resourceCulture);
            }
        }
        
        internal static string LicenseOptionIsMissing {
            get {
                return ResourceManager.GetString("LicenseOptionIsMissing", resourceCulture);
            }
        }
        
        internal static string LicenseSupportIsExpired {
            get {
                return ResourceManager.GetString("LicenseSupportIsExpired", resourceCulture);
            }
        }
    }
}
