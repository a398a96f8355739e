using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Resources;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Globalization;

namespace PlcAccess
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "16.0.0.0")]
    [DebuggerNonUserCode]
    internal sealed class ResourceStrings
    {
        private static ResourceManager resourceManager;

        private static CultureInfo resourceCulture;

        internal ResourceStrings()
        {
        }

        internal static ResourceManager GetResourceManager()
        {
            if (resourceManager == null)
            {
                resourceManager = new ResourceManager(StringResources.GetString(-1445227157), typeof(ResourceStrings).Assembly);
            }
            return resourceManager;
        }

        internal static CultureInfo GetResourceCulture()
        {
            return resourceCulture;
        }

        internal static void SetResourceCulture(CultureInfo value)
        {
            resourceCulture = value;
        }

        internal static string GetConnectionError()
        {
            return GetResourceManager().GetString(StringResources.GetString(-1445227140), resourceCulture);
        }

        internal static string GetProtocolError()
        {
            return GetResourceManager().GetString(StringResources.GetString(-1445227126), resourceCulture);
        }

        internal static string GetTimeoutError()
        {
            return GetResourceManager().GetString(StringResources.GetString(-1445227089), resourceCulture);
        }

        internal static string GetInvalidArgumentError()
        {
            return GetResourceManager().GetString(StringResources.GetString(-1445227066), resourceCulture);
        }
    }
}
