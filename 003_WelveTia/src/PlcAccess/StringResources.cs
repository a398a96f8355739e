namespace PlcAccess
{
    /// <summary>
    /// The transport's name for the core's string reader.
    /// </summary>
    internal static class StringResources { internal static string GetString(int id) => StringResolver.GetString(id); }
}
