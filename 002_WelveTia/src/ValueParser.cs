using System;
using System.Globalization;

/// <summary>
/// Converts text into typed values.
/// </summary>
internal static class ValueParser
{
    #region Methods

    /// <summary>
    /// Extracts a value from an element.
    /// </summary>
    /// <param name="element">
    /// The element to extract the value from.
    /// </param>
    /// <param name="value">
    /// The value returned when an enum name is not defined.
    /// </param>
    /// <returns>
    /// The extracted value.
    /// </returns>
    private static T ParseValue<T>(string element, T value)
    {
        // Nullable<T> targets are parsed as their underlying type, so int? is handled like int.
        Type underlyingType = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);

        if (underlyingType == typeof(string))
        {
            // String targets are trimmed, and null input gives an empty string.
            return (T)(object)StringExtensions.TrimOrEmpty(element);
        }

        if (underlyingType.IsEnum)
        {
            // IsDefined matches names case-sensitively, so a name in the wrong case returns the
            // fallback even though Parse would ignore case. A numeric string that is not a defined
            // value also returns the fallback.
            return System.Enum.IsDefined(underlyingType, element) ? (T)System.Enum.Parse(underlyingType, element, true) : value;
        }

        if (underlyingType == typeof(Guid))
        {
            // Malformed input throws FormatException here and is not mapped to the fallback.
            return (T)(object)new Guid(element);
        }

        // Uses the invariant culture, so "1.5" parses the same way on every machine.
        return (T)Convert.ChangeType(element, underlyingType, CultureInfo.InvariantCulture);
    }
    #endregion
}
