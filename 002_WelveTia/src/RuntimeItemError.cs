/*
 * Named texts that the engine's WelratorDevice and WelratorDeviceConnection read, written from
 * their calls.
 */
/// <summary>
/// Typed access to the texts in RuntimeItemError.resx.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal static class RuntimeItemError
{
    private static global::System.Resources.ResourceManager resourceMan;

    internal static global::System.Resources.ResourceManager ResourceManager
    {
        get
        {
            if (object.ReferenceEquals(resourceMan, null))
            {
                resourceMan = new global::System.Resources.ResourceManager("RuntimeItemError", typeof(RuntimeItemError).Assembly);
            }
            return resourceMan;
        }
    }

    internal static global::System.Globalization.CultureInfo Culture { get; set; }

    internal static string DataBlocksListingIsNotSupported => ResourceManager.GetString("DataBlocksListingIsNotSupported", Culture);

    internal static string DeviceEndPointTypeIsNotSupported => ResourceManager.GetString("DeviceEndPointTypeIsNotSupported", Culture);

    internal static string NetToPlcCommunicationNotAllowed => ResourceManager.GetString("NetToPlcCommunicationNotAllowed", Culture);

    internal static string OnlyDataBlocksAreSupported => ResourceManager.GetString("OnlyDataBlocksAreSupported", Culture);

    internal static string StringLongerThanItDeclaredToBe => ResourceManager.GetString("StringLongerThanItDeclaredToBe", Culture);

    internal static string YourCpuMightBeProtectedAgainstDataBlocksListing => ResourceManager.GetString("YourCpuMightBeProtectedAgainstDataBlocksListing", Culture);
}
