/*
 * Named exception texts that TrimmedName, Address and CommunicationException read, written from
 * their calls.
 */
/// <summary>
/// Typed access to the texts in ResourceText.resx.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal static class ResourceText
{
    private static global::System.Resources.ResourceManager resourceMan;

    internal static global::System.Resources.ResourceManager ResourceManager
    {
        get
        {
            if (object.ReferenceEquals(resourceMan, null))
            {
                resourceMan = new global::System.Resources.ResourceManager("ResourceText", typeof(ResourceText).Assembly);
            }
            return resourceMan;
        }
    }

    internal static global::System.Globalization.CultureInfo Culture { get; set; }

    internal static string Ex_CannotParseEmptyStringAsPlcName => ResourceManager.GetString("Ex_CannotParseEmptyStringAsPlcName", Culture);

    internal static string Ex_CannotParseNullAsPlcName => ResourceManager.GetString("Ex_CannotParseNullAsPlcName", Culture);

    internal static string Ex_WrongNumberOfSymbolNameParts => ResourceManager.GetString("Ex_WrongNumberOfSymbolNameParts", Culture);

    internal static string Format_SystemExceptionMessageAddition => ResourceManager.GetString("Format_SystemExceptionMessageAddition", Culture);
}
