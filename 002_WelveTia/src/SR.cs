/*
 * Exception texts of the address checks in PlcAddress2, written from its calls (SR.X()).
 */
/// <summary>
/// Typed access to the texts in SR.resx.
/// </summary>
[global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
[global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
internal static class SR
{
    private static global::System.Resources.ResourceManager resourceMan;

    internal static global::System.Resources.ResourceManager ResourceManager
    {
        get
        {
            if (object.ReferenceEquals(resourceMan, null))
            {
                resourceMan = new global::System.Resources.ResourceManager("SR", typeof(SR).Assembly);
            }
            return resourceMan;
        }
    }

    internal static global::System.Globalization.CultureInfo Culture { get; set; }

    internal static string PlcAddressBitAddressOnlyWithDataBlock() => ResourceManager.GetString("PlcAddressBitAddressOnlyWithDataBlock", Culture);

    internal static string PlcAddressNotValidForCounter() => ResourceManager.GetString("PlcAddressNotValidForCounter", Culture);

    internal static string PlcAddressOnlyBitAddressWithTimerOrInput() => ResourceManager.GetString("PlcAddressOnlyBitAddressWithTimerOrInput", Culture);

    internal static string PlcAddressOnlyDataBlockAddressWithDataBlock() => ResourceManager.GetString("PlcAddressOnlyDataBlockAddressWithDataBlock", Culture);

    internal static string PlcAddressParse() => ResourceManager.GetString("PlcAddressParse", Culture);

    internal static string PlcRawTypeNotBit() => ResourceManager.GetString("PlcRawTypeNotBit", Culture);

    internal static string PlcRawTypeUnknown() => ResourceManager.GetString("PlcRawTypeUnknown", Culture);
}
