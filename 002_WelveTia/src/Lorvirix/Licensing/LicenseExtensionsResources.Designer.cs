namespace Lorvirix.Licensing {
    /// <summary>
    ///   Provides an access to strongly typed resourses.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    [global::System.Reflection.Obfuscation(StripAfterObfuscation=false)]
    internal class LicenseExtensionsResources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal LicenseExtensionsResources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = ResourceManagers.GetNamedResourceManager<LicenseExtensionsResources>(StringResources.GetSecondText(), ResourceNames.LicenseExtensions);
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
        
        internal static string ContactByOem {
            get {
                return ResourceManager.GetString("ContactByOem", resourceCulture);
            }
        }
        
        internal static string ContactByLorvirix {
            get {
                return ResourceManager.GetString("ContactByLorvirix", resourceCulture);
            }
        }
        
        internal static string DebuggerDetectedAndSubscriptionExpiredNote {
            get {
                return ResourceManager.GetString("DebuggerDetectedAndSubscriptionExpiredNote", resourceCulture);
            }
        }
        
        internal static string DebuggerDetectedAndSubscriptionExpiredSolution {
            get {
                return ResourceManager.GetString("DebuggerDetectedAndSubscriptionExpiredSolution", resourceCulture);
            }
        }
        
        internal static string EvaluationNote {
            get {
                return ResourceManager.GetString("EvaluationNote", resourceCulture);
            }
        }
        
        internal static string EvaluationSolution {
            get {
                return ResourceManager.GetString("EvaluationSolution", resourceCulture);
            }
        }
        
        internal static string ExpiredNote {
            get {
                return ResourceManager.GetString("ExpiredNote", resourceCulture);
            }
        }
        
        internal static string ExpiredSolution {
            get {
                return ResourceManager.GetString("ExpiredSolution", resourceCulture);
            }
        }
        
        internal static string Message {
            get {
                return ResourceManager.GetString("Message", resourceCulture);
            }
        }
        
        internal static string SupportExpiredNote {
            get {
                return ResourceManager.GetString("SupportExpiredNote", resourceCulture);
            }
        }
        
        internal static string SupportExpiredSolution {
            get {
                return ResourceManager.GetString("SupportExpiredSolution", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
