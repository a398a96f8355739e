/*
 * The part's own texts are read by number. The decoder is the core's StringResolver, which this
 * part reaches through its reference to WelveTia.Advanced; the three names are the ones the files
 * of this part call it by.
 */
internal static class StringTable
{
    internal static string Get(int id)
    {
        return StringResolver.GetString(id);
    }

    internal static string GetString(int id)
    {
        return StringResolver.GetString(id);
    }

    internal static string aqh(int id)
    {
        return StringResolver.GetString(id);
    }
}

/*
 * The files of the engine's other naming read their texts through ResourceStrings2.GetString(int);
 * the same decoder answers them.
 */
internal sealed partial class ResourceStrings2
{
    internal static string GetString(int id)
    {
        return StringResolver.GetString(id);
    }
}
