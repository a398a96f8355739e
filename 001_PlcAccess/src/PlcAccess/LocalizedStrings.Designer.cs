namespace PlcAccess {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal sealed class LocalizedStrings {
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal LocalizedStrings() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager GetResourceManager() {
            if (object.ReferenceEquals(resourceMan, null)) {
                global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager(TextDefaults.GetAlternateText() + StringResources.GetString(-1445221617), typeof(LocalizedStrings).Assembly);
                resourceMan = temp;
            }
            return resourceMan;
        }
        
        /// <summary>
        ///   Returns the culture used for resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo GetCulture() {
            return resourceCulture;
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static void SetCulture(global::System.Globalization.CultureInfo culture) {
            resourceCulture = culture;
        }
        
        internal static string GetTextOne() {
            return GetResourceManager().GetString(StringResources.GetString(-1445221584), resourceCulture);
        }
        
        internal static string GetTextTwo() {
            return GetResourceManager().GetString(StringResources.GetString(-1445221551), resourceCulture);
        }
        
        internal static string GetTextThree() {
            return GetResourceManager().GetString(StringResources.GetString(-1445221506), resourceCulture);
        }
        
        internal static string GetTextFour() {
            return GetResourceManager().GetString(StringResources.GetString(-1445221479), resourceCulture);
        }
        
        internal static string GetTextFive() {
            return GetResourceManager().GetString(StringResources.GetString(-1445221445), resourceCulture);
        }
        
        internal static string GetTextSix() {
            return GetResourceManager().GetString(StringResources.GetString(-1445221676), resourceCulture);
        }
        
        internal static string GetTextSeven() {
            return GetResourceManager().GetString(StringResources.GetString(-1445221403), resourceCulture);
        }
        
        internal static string GetTextEight() {
            return GetResourceManager().GetString(StringResources.GetString(-1445227516), resourceCulture);
        }
        
        internal static string GetTextNine() {
            return GetResourceManager().GetString(StringResources.GetString(-1445227479), resourceCulture);
        }
        
        internal static string GetTextTen() {
            return GetResourceManager().GetString(StringResources.GetString(-1445227445), resourceCulture);
        }
        
        internal static string GetTextEleven() {
            return GetResourceManager().GetString(StringResources.GetString(-1445227400), resourceCulture);
        }
    }
}
