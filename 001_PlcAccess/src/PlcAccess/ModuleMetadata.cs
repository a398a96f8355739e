using System.Reflection;

namespace PlcAccess
{
    [Preserve]
    internal abstract class ModuleMetadata
    {
        private readonly string primaryText;

        private readonly string secondaryText;

        private readonly string tertiaryText;

        private readonly string quaternaryText;

        private readonly string productName;

        private readonly string productVersion;

        private readonly string vendorName;

        private readonly string copyrightText;

        private readonly string trademarkText;

        private readonly string description;

        private readonly string buildLabel;

        private readonly string identifier;

        protected ModuleMetadata()
        {
        }

        public virtual string GetPrimaryText()
        {
            return primaryText;
        }

        public virtual string GetSecondaryText()
        {
            return secondaryText;
        }

        public virtual string GetTertiaryText()
        {
            return tertiaryText;
        }

        public virtual string GetQuaternaryText()
        {
            return quaternaryText;
        }

        public virtual string GetProductName()
        {
            return productName;
        }

        public virtual string GetProductVersion()
        {
            return productVersion;
        }

        public virtual string GetVendorName()
        {
            return vendorName;
        }

        public virtual string GetCopyrightText()
        {
            return copyrightText;
        }

        public virtual string GetTrademarkText()
        {
            return trademarkText;
        }

        public virtual string GetDescription()
        {
            return description;
        }

        public virtual string GetBuildLabel()
        {
            return buildLabel;
        }

        public virtual string GetIdentifier()
        {
            return identifier;
        }
    }
}
