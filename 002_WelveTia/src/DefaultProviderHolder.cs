/// <summary>
/// Holds one DefaultLicenseExceptionFactory created when the type initializes, and
/// GetDefaultProvider returns that same instance on every call.
/// </summary>
internal sealed class DefaultProviderHolder {
    public DefaultProviderHolder() {
    }
    private static readonly LicenseExceptionFactory defaultProvider = new DefaultLicenseExceptionFactory();
    public static LicenseExceptionFactory GetDefaultProvider() {
        return defaultProvider;
    }
}
