/*
 * Creates one TagProvider in a static initializer and hands it out as a LicenseValidator.
 */
using WelveTia.Advanced;


namespace PlcAccess
{
    internal sealed class TagProviderHolder
    {
        private static readonly LicenseValidator defaultInstance = new TagProvider();
        
        
        public TagProviderHolder() { }

        public static LicenseValidator GetDefaultInstance() { return defaultInstance; }
    }
}
