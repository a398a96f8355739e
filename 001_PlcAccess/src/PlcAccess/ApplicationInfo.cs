/*
 * Holds descriptive data about the running application in plain get and set pairs, with no checks
 * on any value. FromEntryAssembly fills only the product name and the version from assembly
 * attributes. The tag, settings, description, endpoint and both URLs stay at their defaults until
 * set.
 */
using System;

namespace PlcAccess
{
    internal sealed class ApplicationInfo
    {
        private object tag;

        private PlcEngine settings;

        private string product;

        private string description;

        private LicenseLevel endpoint;

        private Uri homeUrl;

        private Uri supportUrl;

        private Version version;

        public ApplicationInfo()
        {
        }

        public object GetTag()
        {
            return this.tag;
        }

        public void SetTag(object value)
        {
            this.tag = value;
        }

        public PlcEngine GetSettings()
        {
            return this.settings;
        }

        public void SetSettings(PlcEngine value)
        {
            this.settings = value;
        }

        public string GetProduct()
        {
            return this.product;
        }

        public void SetProduct(string value)
        {
            this.product = value;
        }

        public string GetDescription()
        {
            return this.description;
        }

        public void SetDescription(string value)
        {
            this.description = value;
        }

        public LicenseLevel GetEndpoint()
        {
            return this.endpoint;
        }

        public void SetEndpoint(LicenseLevel value)
        {
            this.endpoint = value;
        }

        public Uri GetHomeUrl()
        {
            return this.homeUrl;
        }

        public void SetHomeUrl(Uri value)
        {
            this.homeUrl = value;
        }

        public Uri GetSupportUrl()
        {
            return this.supportUrl;
        }

        public void SetSupportUrl(Uri value)
        {
            this.supportUrl = value;
        }

        public Version GetVersion()
        {
            return this.version;
        }

        public void SetVersion(Version value)
        {
            this.version = value;
        }

        public static ApplicationInfo FromEntryAssembly()
        {
            ApplicationInfo info = new ApplicationInfo();
            // GetEntryAssembly returns null when the process was not started from a managed
            // executable; in that case this class's own assembly is read instead.
            System.Reflection.Assembly assembly = System.Reflection.Assembly.GetEntryAssembly() ?? typeof(ApplicationInfo).Assembly;
            System.Reflection.AssemblyProductAttribute productAttribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.Reflection.AssemblyProductAttribute>(assembly);
            // Without an AssemblyProductAttribute, the product keeps its current value, which on a
            // new instance is null.
            info.SetProduct(productAttribute?.Product ?? info.GetProduct());
            System.Reflection.AssemblyFileVersionAttribute versionAttribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.Reflection.AssemblyFileVersionAttribute>(assembly);
            // The file version attribute holds a free string. An empty one is skipped, but one
            // with a single part or a non-numeric part makes the Version constructor throw out of
            // this method.
            if (versionAttribute != null && !string.IsNullOrEmpty(versionAttribute.Version))
            {
                info.SetVersion(new Version(versionAttribute.Version));
            }

            return info;
        }
    }
}
