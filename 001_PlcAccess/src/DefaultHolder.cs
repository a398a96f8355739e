/*
 * Hands out one shared DefaultRule instance, created once with the class.
 */
#region Internal Classes

internal sealed class DefaultHolder
{
    private static readonly LicenseToken defaultInstance = new DefaultRule();

    public static LicenseToken GetDefaultInstance()
    {
        return defaultInstance;
    }
}
#endregion
