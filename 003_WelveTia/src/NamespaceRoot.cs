/// <summary>
/// Returns two fixed resolved texts, a primary one and a secondary one.
/// </summary>
internal static class NamespaceRoot
{
    public static string GetPrimaryText()
    {
        return StringResolver.GetString(1596912588);
    }

    public static string GetSecondaryText()
    {
        return StringResolver.GetString(1596900503);
    }
}
