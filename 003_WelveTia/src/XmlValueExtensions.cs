/*
 * Reads an XElement's attribute or text and converts it to T, returning the caller's default when
 * the element, attribute or text is null.
 */
using System;
using System.Globalization;
using System.Xml.Linq;

internal static class XmlValueExtensions
{
    public static T GetAttributeValue<T>(this XElement element, XName name, T defaultValue)
    {
        if (element == null) //element ?? defaultValue
        {
            return defaultValue;
        }

        var attribute = element.Attribute(name);
        if (attribute == null) //attribute ?? defaultValue
        {
            return defaultValue;
        }

        string value = attribute.Value;
        if (value == null)
        {
            return defaultValue;
        }

        return ConvertValue(value, defaultValue);
    }

    public static T GetElementValue<T>(this XElement element, T defaultValue)
    {
        if (element == null) //element ?? defaultValue
        {
            return defaultValue;
        }

        var content = element.Value;
        if (content == null) //content ?? defaultValue
        {
            return defaultValue;
        }

        return ConvertValue(content, defaultValue);
    }

    private static T ConvertValue<T>(string value, T defaultValue)
    {
        // Nullable targets such as int? convert to their underlying type, so "5" becomes an int
        // that is then boxed into int?.
        Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);

        if (type == typeof(string))
        {
            return (T)(object)StringExtensions.TrimOrEmpty(value);
        }

        if (type.IsEnum)
        {
            // IsDefined matches names case-sensitively, so "red" for a member named Red, or a
            // numeric string, returns the default even though Enum.Parse would ignore case.
            if (Enum.IsDefined(type, value))
            {
                return (T)Enum.Parse(type, value, true);
            }

            return defaultValue;
        }

        if (type == typeof(Guid))
        {
            // Malformed text throws FormatException instead of returning the default.
            return (T)(object)new Guid(value);
        }

        // The invariant culture makes "1.5" parse the same under any thread culture; text that
        // cannot be converted throws instead of falling back to the default.
        return (T)Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
    }
}
