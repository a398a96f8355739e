/*
 * Named texts that NodeCollection, UInt16ArrayTag and DurationTag read, written from their calls.
 */
/// <summary>
/// Typed access to the texts in Prompt.resx.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal static class Prompt
{
    private static global::System.Resources.ResourceManager resourceMan;

    internal static global::System.Resources.ResourceManager ResourceManager
    {
        get
        {
            if (object.ReferenceEquals(resourceMan, null))
            {
                resourceMan = new global::System.Resources.ResourceManager("Prompt", typeof(Prompt).Assembly);
            }
            return resourceMan;
        }
    }

    internal static global::System.Globalization.CultureInfo Culture { get; set; }

    internal static string IndexedMemoryAddrOf => ResourceManager.GetString("IndexedMemoryAddrOf", Culture);

    internal static string PoolCannotBeModified => ResourceManager.GetString("PoolCannotBeModified", Culture);

    internal static string InMsgResultBeOfRange => ResourceManager.GetString("InMsgResultBeOfRange", Culture);
}
