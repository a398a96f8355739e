namespace WelveTia.Advanced.MatLab
{
    /// <summary>
    /// Typed access to the texts in Strings.resx.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class Strings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("WelveTia.Advanced.MatLab.Strings", typeof(Strings).Assembly);
                }
                return resourceMan;
            }
        }
        
        internal static global::System.Globalization.CultureInfo Culture { get; set; }
        
        internal static string ArgInvalidValue => ResourceManager.GetString("ArgInvalidValue", Culture);
        
        internal static string InvalidValue => ResourceManager.GetString("InvalidValue", Culture);
    }
}
