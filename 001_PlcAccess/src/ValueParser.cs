/*
 * Converts text to T with a fallback: nullable targets use their underlying type, strings go
 * through StringExtensions.TrimOrEmpty, enums must match a defined name with exact case or
 * defaultValue comes back, Guids use the Guid constructor, and everything else goes through
 * Convert.ChangeType with invariant culture.
 */
#nullable disable
internal static class ValueParser
{
    private static T Parse<T>(string text, T defaultValue)
    {
        System.Type targetType = System.Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
        if (targetType == typeof(string))
        {
            return (T)(object)StringExtensions.TrimOrEmpty(text);
        }

        if (targetType.IsEnum)
        {
            if (System.Enum.IsDefined(targetType, text))
            {
                return (T)System.Enum.Parse(targetType, text, true);
            }

            return defaultValue;
        }

        if (targetType == typeof(System.Guid))
        {
            return (T)(object)new System.Guid(text);
        }

        return (T)System.Convert.ChangeType(text, targetType, System.Globalization.CultureInfo.InvariantCulture);
    }
}
#nullable restore
