/*
 * Returns the declared name of an enum value through Enum.GetName after refusing a null argument.
 */
using System;

/// <summary>
/// <c>Enum</c> extensions.
/// </summary>
internal static class EnumExtensions
{
    /// <summary>
    /// Get enum name from value.
    /// </summary>
    /// <param name="value">Enum to get name for.</param>
    /// <returns>Enum as string or null.</returns>
    public static string ToEnumName(this Enum value)
    {
        // sanity
        ArgumentGuard.ValidateNotNull(value, nameof(value), false);

        // A value with no declared member, such as a cast number or combined flags, yields null.
        return Enum.GetName(value.GetType(), value);
    }
}
