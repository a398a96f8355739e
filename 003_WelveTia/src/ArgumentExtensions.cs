using System;

/// <summary>
/// Argument checks in extension form, as the end points call them.
/// </summary>
internal static class ArgumentExtensions
{
    public static void ThrowIfNull(this object value, string name)
    {
        ArgumentGuard.ValidateNotNull(value, name, false);
    }

    public static void ThrowIfNullEmptyOrWhiteSpace(this string value, string name)
    {
        ArgumentGuard.ValidateNotNull(value, name, false);
        if (value.Trim().Length == 0)
        {
            throw new ArgumentException(null, name);
        }
    }

    /// <summary>
    /// The trimmed text cut to maxLength characters; null stays null.
    /// </summary>
    public static string TrimOrDefault(this string value, int maxLength)
    {
        if (value == null)
        {
            return null;
        }
        value = value.Trim();
        return value.Length > maxLength ? value.Substring(0, maxLength) : value;
    }
}
