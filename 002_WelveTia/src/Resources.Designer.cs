/*
 * Strongly-typed access to the ISO-on-TCP texts that FrameCodec reads by name. The resource set
 * itself is not part of the sources.
 */
using System.Globalization;
using System.Resources;

internal static class Resources
{
    private static ResourceManager resourceMan;

    private static CultureInfo resourceCulture;

    internal static ResourceManager ResourceManager
    {
        get
        {
            if (resourceMan == null)
            {
                resourceMan = new ResourceManager("Resources", typeof(Resources).Assembly);
            }
            return resourceMan;
        }
    }

    internal static string ERR_UNSUPPORTED_ISO_TCP_FRAME
    {
        get { return ResourceManager.GetString("ERR_UNSUPPORTED_ISO_TCP_FRAME", resourceCulture); }
    }

    internal static string ERR_ISO_TCP_FRAME_TOO_SHORT
    {
        get { return ResourceManager.GetString("ERR_ISO_TCP_FRAME_TOO_SHORT", resourceCulture); }
    }

    internal static string ERR_INVALID_PDU_LENGTH
    {
        get { return ResourceManager.GetString("ERR_INVALID_PDU_LENGTH", resourceCulture); }
    }
}
