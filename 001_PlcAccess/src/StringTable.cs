/// <summary>
/// Returns two fixed texts looked up by id through StringResolver.
/// </summary>
internal static class StringTable
{
    public static string GetTextOne()
    {
        return StringResolver.GetString(1496446793);
    }

    public static string GetTextTwo()
    {
        return StringResolver.GetString(1496440388);
    }
}
