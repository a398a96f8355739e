/*
 * Mutable holder for product data: tag, license, product and configuration names, mode, support
 * and home URIs, and version, exposed through get/set pairs that don't validate anything. Create
 * reads the entry assembly and fills only the product name and version; every other field keeps
 * its default value.
 */
using System;

internal sealed class ProductInfo
{
    private object tag;
    private LicenseContext license;
    private string productName;
    private string configurationName;
    private LicenseMode mode;
    private System.Uri supportUri;
    private System.Uri homeUri;
    private System.Version version;

    public ProductInfo()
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

    public LicenseContext GetLicense()
    {
        return this.license;
    }

    public void SetLicense(LicenseContext value)
    {
        this.license = value;
    }

    public string GetProductName()
    {
        return this.productName;
    }

    public void SetProductName(string value)
    {
        this.productName = value;
    }

    public string GetConfigurationName()
    {
        return this.configurationName;
    }

    public void SetConfigurationName(string value)
    {
        this.configurationName = value;
    }

    public LicenseMode GetMode()
    {
        return this.mode;
    }

    public void SetMode(LicenseMode value)
    {
        this.mode = value;
    }

    public Uri GetSupportUri()
    {
        return this.supportUri;
    }

    public void SetSupportUri(Uri value)
    {
        this.supportUri = value;
    }

    public Uri GetHomeUri()
    {
        return this.homeUri;
    }

    public void SetHomeUri(Uri value)
    {
        this.homeUri = value;
    }

    public Version GetVersion()
    {
        return this.version;
    }

    public void SetVersion(Version value)
    {
        this.version = value;
    }

    public static ProductInfo Create()
    {
        var result = new ProductInfo();

        var assembly = System.Reflection.Assembly.GetEntryAssembly();
        var productAttribute = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.Reflection.AssemblyProductAttribute>(assembly);
        // A missing product attribute leaves the name at its current value, which on a fresh
        // instance is null.
        result.SetProductName(productAttribute?.Product ?? result.GetProductName());

        var assemblyVersion = System.Reflection.CustomAttributeExtensions.GetCustomAttribute<System.Reflection.AssemblyFileVersionAttribute>(assembly);
        if(assemblyVersion != null && !string.IsNullOrEmpty(assemblyVersion.Version))
        {
            result.SetVersion(new Version(assemblyVersion.Version));
        }
        return result;
    }
}
